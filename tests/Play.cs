using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a player would, in the example's scenes, and runs its frames.
/// </summary>
static class Play {

	public const float FrameTime = 1 / 60f;

	/// <summary>
	/// A new run on Android with the title open: new PlayerPrefs unless a run's file is given.
	/// </summary>
	public static void Title (string prefs = null){
		Application.Quit ();
		typeof (NSAPI).GetField ("GnuStat_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, false);
		PlayerPrefs.path = prefs ?? Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".txt");
		Application.platform = RuntimePlatform.Android;
		Scenes.Register ();
		SceneManager.LoadScene ("Title");
		Engine.Frame (FrameTime);
	}

	/// <summary>
	/// The title's play button: the game scene is open and awake, its first frame not yet run.
	/// </summary>
	public static GameController Game (){
		Title ();
		Find<Introduce> ().PlayBtn_Onclick ();
		return Find<GameController> ();
	}

	public static T Find<T> () where T : Component {
		return UnityEngine.Object.FindObjectOfType<T> ();
	}

	public static void Run (float seconds, float frame = FrameTime){
		for (int i = (int)Math.Round (seconds / frame); i > 0; i--)
			Engine.Frame (frame);
	}

	public static void Key (KeyCode key){
		Input.Release (key);
		Engine.Frame (FrameTime);
	}

	public static string Output (Action action){
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}
}
