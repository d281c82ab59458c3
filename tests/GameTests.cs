/*
 * Runs the title and game scenes through the Play helper and Engine.Frame, then checks what the
 * scripts leave behind. Frame lengths are passed straight in, so one Frame(100) advances 100
 * seconds at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests {

	/// <summary>
	/// Half the visible width: orthographicSize 5 times 1280/720 gives 80/9, about 8.889.
	/// </summary>
	const float RightEdge = 80 / 9f;

	[Fact]
	public void TitleTogglesAndKeepsTheSoundAndPlayOpensTheGame (){
		Play.Title ();
		Introduce title = Play.Find<Introduce> ();
		void Sound (bool on){
			// The choice is kept in PlayerPrefs under "Sound", so a reloaded title reads it back.
			Assert.Equal (on ? 1 : 0, PlayerPrefs.GetInt ("Sound", 1));
			Assert.Equal (on ? "sound_on" : "sound_off", title.soundBtn.sprite.name);
			Assert.Equal (on, title.titleAudio.isPlaying);
		}
		Sound (true);
		title.SoundOnOff ();
		Sound (false);

		SceneManager.LoadScene ("Title");
		// LoadScene only sends Awake and OnEnable; Start runs in the next Frame.
		Engine.Frame (Play.FrameTime);
		title = Play.Find<Introduce> ();
		Sound (false);
		title.SoundOnOff ();
		Sound (true);

		title.PlayBtn_Onclick ();
		Assert.NotNull (Play.Find<GameController> ());
		// Loading Game drops the title's objects, so no Introduce is found any more.
		Assert.Null (Play.Find<Introduce> ());
	}

	[Fact]
	public void GameStartsPausedWithItsAdsRequestedUntilThePlayButton (){
		GameController game = Play.Game ();
		// The ad classes print each step, so the captured text shows what the first frame's Start
		// calls requested.
		string output = Play.Output (() => Engine.Frame (Play.FrameTime));
		Assert.Contains ("AdMob banner loaded", output);
		Assert.Contains ("AdMob banner hidden", output);
		Assert.Contains ("AdMob interstitial loaded", output);
		Assert.Contains ("AdMob rewarded video loaded", output);
		Assert.Contains ("Chartboost interstitial cached", output);
		Assert.Equal (RightEdge, game.checkPoint.localPosition.x, 3);

		Transform bar = game.easyBars.GetComponentsInChildren<BarMove> () [0].transform;
		float x = bar.localPosition.x;
		Play.Run (1);
		// While the game is paused, deltaTime is zero and the bar stays put.
		Assert.Equal (x, bar.localPosition.x);

		Play.Find<UIManager> ().PlayBtn_Onclick ();
		Play.Run (1);
		// At speed 3, one second moves the bar 3 units left.
		Assert.Equal (x - 3, bar.localPosition.x, 3);
	}

	[Fact]
	public void DistanceCountsUpThroughTheLevelsUntilGameOver (){
		GameController game = Play.Game ();
		Engine.Frame (Play.FrameTime);
		Play.Find<UIManager> ().PlayBtn_Onclick ();
		Text distance = Play.Find<UIManager> ().distanceText;

		Play.Run (98, 0.5f);
		Assert.Equal ("98", distance.text);
		// The levels trace to level 2 by 102 s, 3 by 152 s and 4 by 177 s, when the shown distance
		// is 204 and distanceFactor is 2.
		Assert.Equal (1, game.HardLevel);
		Play.Run (4, 0.5f);
		Assert.Equal (2, game.HardLevel);
		Play.Run (50, 0.5f);
		Assert.Equal (3, game.HardLevel);
		Play.Run (25, 0.5f);
		Assert.Equal (4, game.HardLevel);
		Assert.Equal ("204", distance.text);
		Assert.Equal (2, game.distanceFactor);

		game.GameOver = true;
		Play.Run (5, 0.5f);
		// After GameOver the distance stops counting.
		Assert.Equal ("204", distance.text);
	}

	[Fact]
	public void BarsScrollInFromTheRightAndEachSpawnsTheNextOnce (){
		GameController game = Play.Game ();
		BarMove[] easy = game.easyBars.GetComponentsInChildren<BarMove> (true);
		Assert.Equal (new [] { true, false, false }, easy.Select (bar => bar.gameObject.activeSelf));
		Assert.DoesNotContain (game.normalBars.GetComponentsInChildren<BarMove> (true), bar => bar.gameObject.activeSelf);
		Assert.Equal (RightEdge + 1.5f, easy [0].transform.localPosition.x, 3);

		Engine.Frame (Play.FrameTime);
		Play.Find<UIManager> ().PlayBtn_Onclick ();
		Play.Run (4.5f, 0.1f);
		Assert.Equal (2, easy.Count (bar => bar.gameObject.activeSelf));
		Play.Run (3.5f, 0.1f);
		Assert.False (easy [0].gameObject.activeSelf);
		Assert.Equal (1, easy.Count (bar => bar.gameObject.activeSelf));
	}

	/// <summary>
	/// Switches every bar off so SpawnBar may choose any of them; Assert.Single fails if it
	/// activates none or more than one.
	/// </summary>
	static BarMove Spawn (GameController game){
		BarMove[] bars = game.easyBars.GetComponentsInChildren<BarMove> (true).Concat (game.normalBars.GetComponentsInChildren<BarMove> (true)).ToArray ();
		foreach (BarMove bar in bars)
			bar.gameObject.SetActive (false);
		game.SpawnBar ();
		return Assert.Single (bars, bar => bar.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnBarPicksByLevelFromTheWholeListAndTriesTheNeighbour (){
		GameController game = Play.Game ();
		Engine.Frame (Play.FrameTime);
		Play.Find<UIManager> ().PlayBtn_Onclick ();
		BarMove[] easy = game.easyBars.GetComponentsInChildren<BarMove> (true);
		BarMove[] normal = game.normalBars.GetComponentsInChildren<BarMove> (true);

		// Sixty spawns at level 1 hit each easy bar and no normal one.
		Assert.Equal (easy, Enumerable.Range (0, 60).Select (i => Spawn (game)).Distinct ().OrderBy (bar => bar.gameObject.name));

		for (int i = 0; i < 20; i++) {
			easy [0].gameObject.SetActive (true);
			easy [1].gameObject.SetActive (false);
			easy [2].gameObject.SetActive (true);
			game.SpawnBar ();
			// Bar 1 is activated whichever index is drawn.
			Assert.True (easy [1].gameObject.activeSelf);
		}

		Engine.Frame (100);
		BarMove next = Spawn (game);
		Assert.Contains (next, normal);
		Assert.False (next.obstacles [0].activeSelf);

		Engine.Frame (50);
		next = Spawn (game);
		float x = next.transform.localPosition.x;
		Engine.Frame (0.1f);
		// The spawned bar moves 0.5 units in 0.1 s, 5 units a second instead of the scene's 3.
		Assert.Equal (x - 0.5f, next.transform.localPosition.x, 3);

		Engine.Frame (25);
		Assert.Equal (4, game.HardLevel);
		// Obstacles come on only from level 4.
		Assert.True (Spawn (game).obstacles [0].activeSelf);
	}

	[Fact]
	public void CloudsAndTilesWrapAroundAtTheLeftEdge (){
		Play.Game ();
		Engine.Frame (Play.FrameTime);
		Play.Find<UIManager> ().PlayBtn_Onclick ();
		CloudMove cloud = Play.Find<CloudMove> ();
		BackgroundMove tile = Play.Find<BackgroundMove> ();
		cloud.transform.localPosition = new Vector3 (-RightEdge - 1.9f, 3, 0);
		tile.transform.localPosition = new Vector3 (-RightEdge - 9.9f, 0, 0);

		Engine.Frame (0.5f);
		Assert.Equal (RightEdge + 2, cloud.transform.localPosition.x, 3);
		// The cloud moves 0.25 to -RightEdge-2.15, past its half width of 2, and reappears at
		// RightEdge+2; the tile moves 0.5 to -RightEdge-10.4 and jumps the full 60 of three tiles.
		Assert.Equal (-RightEdge - 10.4f + 60, tile.transform.localPosition.x, 3);
	}
}
