/*
 * Drives a run: Start preloads ads, freezes time and caches both bar pools, then each frame adds
 * scaled time to a distance that sets the difficulty. BarMove reads HardLevel, checkPoint and
 * distanceCheck, and calls SpawnBar to wake a pooled bar. GameOver stops distance and difficulty
 * updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : Singleton<GameController> {

	private BarMove[] easyBarsList;
	private BarMove[] normalBarsList;

	public Transform checkPoint;
	public float distanceCheck = 1;
	private float distance;

	public GameObject easyBars;
	public GameObject normalBars;

	private int hardLevel = 1;
	[Space]
	public float distanceFactor = 1;


	private GameController (){}

	public int HardLevel {
		get {
			return hardLevel;
		}
	}

	public bool GameOver {
		get ;set;
	}

	void Start () {

		NSAPI.instance.loadBannerAd(NSAPI_AdSize.smart_banner, NSAPI_AdPosition.bottom);
		NSAPI.instance.hideBannerAd ();
		NSAPI.instance.loadInterstitialAd ();
		NSAPI.instance.loadRewardedVideoAd ();
		NSAPI.instance.loadRecommendGames ();

		// With timeScale 0, Time.deltaTime is 0, so distance stays put until time resumes.
		Time.timeScale = 0;
		// Passing true includes inactive children, so the pools also hold the bars BarMove
		// deactivates.
		easyBarsList = easyBars.GetComponentsInChildren<BarMove> (true);
		normalBarsList = normalBars.GetComponentsInChildren<BarMove> (true);

		Vector3 leftBottomCamera = Camera.main.ScreenToWorldPoint (Vector3.zero);
		checkPoint.localPosition = new Vector3 (-leftBottomCamera.x, checkPoint.localPosition.y, 0);
	}
	
	// Update is called once per frame
	void Update () {

		if (!GameOver) {
			distance += Time.deltaTime * distanceFactor;
			Singleton<UIManager>.Instance.UpdateDistance (Mathf.Round(distance));

			// Below 100 the level stays 1; 100 to 150 gives 2, 150 to 200 gives 3, and 200 on
			// gives 4.
			if (distance >= 100 && distance < 150) {
				hardLevel = 2;

			} else if (distance >= 150 && distance < 200) {
				// Rises once, on entering level 3.
				if (hardLevel != 3) {
					distanceFactor += 1;
				}
				hardLevel = 3;

			} else if (distance >= 200) {
				hardLevel = 4;
			}
		}
	}

	public void SpawnBar(){

		BarMove[] barArray = null;

		// Level 1 uses the easy pool; every higher level uses the normal pool.
		if (hardLevel == 1) {
			barArray = easyBarsList;
		} else if (hardLevel >= 2) {
			barArray = normalBarsList;
		}
			
		// The upper bound is exclusive for ints, so this picks from the whole array.
		int random = Random.Range (0, barArray.Length);

		// A busy pick tries one neighbour, the previous one for the last index and the next one
		// otherwise; if that one is busy too, nothing spawns this call.
		if (barArray[random].gameObject.activeInHierarchy) {
			if (random + 1 == barArray.Length) {
				if (!barArray[random - 1].gameObject.activeInHierarchy) {
					barArray[random - 1].gameObject.SetActive (true);
				}
			} else {
				if (!barArray[random + 1].gameObject.activeInHierarchy) {
					barArray[random + 1].gameObject.SetActive (true);
				}
			}
		} else {
			barArray[random].gameObject.SetActive (true);
		}
			
	}
}
