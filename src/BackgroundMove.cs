/*
 * Tiles a background strip: each tile, once past the camera's left edge, jumps right by the whole
 * strip's width.
 */
using UnityEngine;

public class BackgroundMove : ObjectMove {

	private BackgroundMove (){}

	protected override void SetStartPosAndEndPos ()
	{
		Vector3 leftBottomCamera = Camera.main.ScreenToWorldPoint (Vector3.zero);
		float halfWidth = spriteRender.bounds.size.x / 2;

		// Sibling tile count times tile width: three 10-unit tiles give a 30-unit jump.
		startPos = spriteRender.bounds.size.x * transform.parent.GetComponentsInChildren<BackgroundMove>().Length;
		endPos = leftBottomCamera.x - halfWidth;
	}

	protected override void Update ()
	{
		base.Update ();

		if (transform.localPosition.x <= endPos) {
			transform.localPosition += new Vector3 (startPos, 0, 0);
		}
	}
}
