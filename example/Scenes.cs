/*
 * Builds the objects of the two scenes for SceneManager, which runs each builder from LoadScene.
 * Add makes a named object with one component under an optional parent, and Mover adds a scrolling
 * object with a renderer and a speed. Every field is set inside the builder, before any script
 * wakes: Engine.Load sends Awake and OnEnable only after the builder returns, and ObjectMove.Awake
 * copies speed at that point. Objects switched off here stay unwoken until something activates
 * them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes "Title" and "Game" as their scene files hold them: objects, parents, components and
/// serialized fields, with blank placeholder art of a size. The camera shows 17.8 x 10 units.
/// </summary>
public static class Scenes {

	public static void Register (){
		SceneManager.Register ("Title", Title);
		SceneManager.Register ("Game", Game);
	}

	static T Add<T> (string name, Component parent = null) where T : Component {
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.AddComponent<T> ();
	}

	/// <summary>
	/// Width becomes the x of the renderer's size; the height is always 3.
	/// </summary>
	static T Mover<T> (string name, Component parent, float x, float y, float width, float speed) where T : ObjectMove {
		T mover = Add<T> (name, parent);
		mover.transform.localPosition = new Vector3 (x, y, 0);
		mover.gameObject.AddComponent<SpriteRenderer> ().size = new Vector3 (width, 3, 0);
		mover.speed = speed;
		return mover;
	}

	static void Title (){
		Add<Camera> ("MainCamera").transform.localPosition = new Vector3 (0, 0, -10);

		Introduce introduce = Add<Introduce> ("Introduce");
		introduce.soundBtn = Add<Image> ("SoundButton");
		introduce.soundOn = new Sprite { name = "sound_on" };
		introduce.soundOff = new Sprite { name = "sound_off" };
		introduce.titleAudio = Add<AudioSource> ("TitleMusic");

		// Google's sample ad units, which always serve test ads.
		NSAPI nsapi = Add<NSAPI> ("NSAPI");
		nsapi.admob_android_banner_adunit_id = "ca-app-pub-3940256099942544/6300978111";
		nsapi.admob_android_interstitial_adunit_id = "ca-app-pub-3940256099942544/1033173712";
		nsapi.admob_android_rewarded_video_adunit_id = "ca-app-pub-3940256099942544/5224354917";
		nsapi.rateUsPanel = Add<Image> ("RateUsPanel", nsapi).gameObject;
		nsapi.rateUsPanel.SetActive (false);
		nsapi.okDialog = Add<Image> ("OkDialog", nsapi).gameObject;
		// Add takes any Component as parent, so the dialog's Transform puts the text under the
		// dialog.
		nsapi.okDialogText = Add<Text> ("OkDialogText", nsapi.okDialog.transform);
		nsapi.okDialog.SetActive (false);
	}

	static void Game (){
		Add<Camera> ("MainCamera").transform.localPosition = new Vector3 (0, 0, -10);

		Transform background = new GameObject ("Background").transform;
		// Three tiles 20 wide at x 0, 20 and 40, each moving 1 unit a second, together span 60
		// units.
		for (int i = 0; i < 3; i++)
			Mover<BackgroundMove> ("Tile" + i, background, 20 * i, 0, 20, 1);
		Mover<CloudMove> ("Cloud", null, 3, 3, 4, 0.5f);

		GameController controller = Add<GameController> ("GameController");
		controller.checkPoint = new GameObject ("CheckPoint").transform;
		controller.distanceCheck = 10;
		controller.easyBars = Bars ("EasyBar", false);
		controller.normalBars = Bars ("NormalBar", true);
		// GetComponentsInChildren(true) also lists inactive bars, in creation order, so index 0 is
		// EasyBar0; its private firstBar is set by reflection, as a serialized field would be,
		// before Awake runs.
		BarMove first = controller.easyBars.GetComponentsInChildren<BarMove> (true) [0];
		typeof (BarMove).GetField ("firstBar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (first, true);

		UIManager ui = Add<UIManager> ("UIManager");
		ui.distanceText = Add<Text> ("Distance", ui);
		Add<Image> ("PlayButton", ui);
	}

	static GameObject Bars (string name, bool withObstacles){
		GameObject bars = new GameObject (name + "s");
		for (int i = 0; i < 3; i++) {
			// Every bar starts at (0, -2), is 2 wide and moves at speed 3; the empty obstacles
			// array means bars without obstacles never hold null.
			BarMove bar = Mover<BarMove> (name + i, bars.transform, 0, -2, 2, 3);
			bar.obstacles = new GameObject[0];
			if (withObstacles) {
				GameObject obstacle = Add<SpriteRenderer> ("Obstacle" + i, bar).gameObject;
				// Each normal bar's single obstacle is built inactive.
				obstacle.SetActive (false);
				bar.obstacles = new [] { obstacle };
			}
		}
		return bars;
	}
}
