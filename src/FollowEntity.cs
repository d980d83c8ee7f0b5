/*
 * Each frame while enabled and the target GameEntity exists and is active, places this object at
 * the target's position plus offset. lockOnShift flips the object and the vertical offset for
 * targets above y 704, and speakShift places it beside the target and turns the child named Bubble
 * according to where the target sits.
 */
using UnityEngine;

public class FollowEntity : MonoBehaviour {
	public GameEntity target;
	public bool lockOnShift;
	public bool speakShift;
	public bool enable = true;
	public Vector3 offset = Vector3.zero;

	private void Update() {
		if (enable && target != null && target.gameObject != null && target.gameObject.activeSelf) {
			// Rotation is reset first so that a flip from an earlier frame does not stay when the
			// target moves back below the threshold.
			transform.localRotation = Quaternion.identity;//reset
			transform.localPosition = target.GetPosition() + offset;

			if (lockOnShift) {
				if (target.gameObject.transform.localPosition.y > 704f) {
					transform.localRotation = Quaternion.Euler(180, 0, 0);
					transform.localPosition = target.GetPosition() + new Vector3(offset.x, -offset.y, offset.z);
				}
			}

			if (speakShift) {
				Vector3 position = target.GetPosition();
				Vector3 bubblePosition = new Vector3(0,0,0);
				Vector3 contentTransform = new Vector3(0,0,0);
				//转左右
				if (position.x < 1216) {
					// Left of x 1216 the offset is added and the content turns 180 on y. Otherwise
					// the offset is subtracted, so the bubble stays on screen.
					position.x += offset.x;
					contentTransform.y = 180;
				}else{
					position.x -= offset.x;
				}
				//转上下
				if (position.y < 640) {
					position.y += offset.y;
					bubblePosition.y = -40f;
				}else{
					position.y -= offset.y;
					bubblePosition.y = 40f;
					contentTransform.x = 180;
				}

				position.z += offset.z;

				transform.localPosition = position;
				transform.FindChild("Bubble").localPosition = bubblePosition;
				transform.FindChild("Bubble").localRotation = Quaternion.Euler(contentTransform);
			}
		}
	}
}
