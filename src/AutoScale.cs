/*
 * Pulses x and y scale between 1.0 and 1.2 times baseSize, about every 126 frames.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour {

	float baseSize = 1f;

	void Update ()
	{
		float scale = 1f + (1f + Mathf.Sin (Time.frameCount / 20f)) * 0.1f;
		float size = baseSize * scale;
		transform.localScale = new Vector3 (size, size, 1f);
	}
}
