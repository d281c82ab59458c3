using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the game: opens "Title" as on Android and runs frames of 1/60 s while it
/// reads a player's commands, one a line: click OBJECT METHOD [ARG], key NAME, wait SECONDS, show.
/// </summary>
static class Program {

	const float FrameTime = 1 / 60f;

	static void Main (){
		Application.platform = RuntimePlatform.Android;
		Scenes.Register ();
		SceneManager.LoadScene ("Title");
		Engine.Frame (FrameTime);

		for (string line; (line = Console.ReadLine ()) != null;) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			KeyCode key;
			float seconds;
			if (words.Length == 0)
				continue;
			if (words [0] == "click" && words.Length > 2) {
				Click (words [1], words [2], words.Skip (3).ToArray ());
			} else if (words [0] == "key" && words.Length == 2 && Enum.TryParse (words [1], out key)) {
				Input.Release (key);
				Engine.Frame (FrameTime);
			} else if (words [0] == "wait" && words.Length == 2 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				for (int i = (int)Math.Round (seconds / FrameTime); i > 0; i--)
					Engine.Frame (FrameTime);
			} else if (words [0] == "show" && words.Length == 1) {
				Show ();
			} else {
				Console.WriteLine ("unknown command: " + line);
			}
		}
		Application.Quit ();
	}

	/// <summary>
	/// What a UI button does: calls the public method on a component of the active object.
	/// </summary>
	static void Click (string objectName, string methodName, string[] args){
		GameObject target = GameObject.Find (objectName);
		if (target == null) {
			Console.WriteLine ("no active object " + objectName);
			return;
		}
		foreach (Component component in target.GetComponents<Component> ()) {
			MethodInfo method = component.GetType ().GetMethod (methodName, args.Select (arg => typeof (string)).ToArray ());
			if (method == null)
				continue;
			try {
				method.Invoke (component, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
			Engine.Frame (FrameTime);
			return;
		}
		Console.WriteLine ("no method " + methodName + " on " + objectName);
	}

	static void Show (){
		foreach (GameObject go in Engine.objects.Where (go => go.activeInHierarchy)) {
			string line = go.name + " " + go.transform.localPosition;
			Text text = go.GetComponent<Text> ();
			Image image = go.GetComponent<Image> ();
			AudioSource audio = go.GetComponent<AudioSource> ();
			if (text != null)
				line += " text \"" + text.text + "\"";
			if (image != null && image.sprite != null)
				line += " sprite " + image.sprite.name;
			if (audio != null)
				line += audio.isPlaying ? " playing" : " stopped";
			Console.WriteLine (line);
		}
	}
}
