/*
 * Loops a cloud: once its local x reaches endPos, it is put back at startPos at the same height.
 */
using UnityEngine;

public class CloudMove : ObjectMove {

	private CloudMove (){}

	protected override void SetStartPosAndEndPos ()
	{
		Vector3 leftBottomCamera = Camera.main.ScreenToWorldPoint (Vector3.zero);
		float halfWidth = spriteRender.bounds.size.x / 2;


		// Both bounds lie half a sprite width beyond the camera edges.
		startPos = -leftBottomCamera.x + halfWidth ; 
		endPos = leftBottomCamera.x - halfWidth ;

	}

	protected override void Update ()
	{
		base.Update ();

		if (transform.localPosition.x <= endPos) {
			transform.localPosition = new Vector3 (startPos, transform.localPosition.y, 0);
		}
	}
}
