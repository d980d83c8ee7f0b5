/*
 * Draws a bar whose child sprite is clipped to a fraction, then hides both renderers after Count
 * has been called time plus one times since Show.
 */
using UnityEngine;

public class ValueBarController : MonoBehaviour {

	private int time;
	public float width;
	public float value;

	public ValueBarController() : base () {
		width = 50f;
		value = 1f;
	}

	public void Count() {
		if(time >= 0){
			if(time == 0){
				gameObject.renderer.enabled = false;
				transform.GetChild(0).renderer.enabled = false;
			}
			time --;
		}
	}

	public void Show(float value ,int time) {
		this.value = value;
		// A value of 0.75 clips the left quarter, leaving three quarters showing.
		transform.GetChild(0).GetComponent < tk2dClippedSprite > ().clipBottomLeft = new Vector2( 1f - value, 0f);
		gameObject.renderer.enabled = true;
		transform.GetChild(0).renderer.enabled = true;
		this.time = time;
	}

	public void Hide() {
		time = 0;
		gameObject.renderer.enabled = false;
		transform.GetChild(0).renderer.enabled = false;
	}

}
