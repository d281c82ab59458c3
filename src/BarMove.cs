/*
 * Pooled bar that resets to startPos on each activation, hides itself past endPos, and asks
 * GameController for the next bar once it has pulled far enough from checkPoint.
 */
using UnityEngine;

public class BarMove : ObjectMove {

	private float halfPartBound;
	private bool triggerSpawn;

	[SerializeField]
	private bool firstBar;

	public GameObject[] obstacles;

	private BarMove (){}

	protected override void Awake ()
	{
		base.Awake ();
		halfPartBound = spriteRender.bounds.size.x / 2;
	}
	
	protected override void SetStartPosAndEndPos ()
	{
		Vector3 leftBottomCamera = Camera.main.ScreenToWorldPoint (Vector3.zero);
		float halfWidth = spriteRender.bounds.size.x / 2;

		// Half a width beyond the mirrored left edge, plus a margin, so the bar enters from off
		// screen.
		startPos = -leftBottomCamera.x + halfWidth + 0.5f;
		endPos = leftBottomCamera.x - halfWidth -1f;
		
		// Only the flagged first bar stays active; the others wait for SpawnBar.
		if(!firstBar)
			gameObject.SetActive (false);
	}

	protected override void Update ()
	{
		if (Singleton<GameController>.Instance.HardLevel >= 3) {
			speedChange = speed + 2;
			} 
		base.Update ();

		if (transform.localPosition.x <= endPos) {

			gameObject.SetActive (false);
		}

		// triggerSpawn limits this to one SpawnBar call per activation; OnEnable clears it.
		if (Singleton<GameController>.Instance.checkPoint.localPosition.x - (transform.localPosition.x + halfPartBound) >= Singleton<GameController>.Instance.distanceCheck && !triggerSpawn) {
			triggerSpawn = true;

			Singleton<GameController>.Instance.SpawnBar();
		}
	}

	void OnEnable(){
		
		triggerSpawn = false;
		transform.localPosition = new Vector3 (startPos, transform.localPosition.y, 0);

		// The null check covers a bar enabled before the controller exists.
		if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.HardLevel >= 4 && obstacles.Length != 0) {
			for (int i = obstacles.Length - 1; i >= 0; i--) {
				obstacles [i].SetActive (true);
			}
		}

	}
}
