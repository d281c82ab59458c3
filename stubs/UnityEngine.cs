// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): a plain
// host that lets the game's scripts run here, not a renderer. It keeps the open scene's objects,
// sends the scripts' messages as Unity does (found by reflection through base classes), runs
// frames, invokes and coroutines, and holds the few engine services the scripts use.
// Engine.Frame, Input.Release and SceneManager.Register are this host's own entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

#pragma warning disable 660, 661

namespace UnityEngine {

	public class Object {
		public string name;

		internal virtual bool destroyed { get { return false; } }

		// As in Unity, an object of a dropped scene compares equal to null.
		public static bool operator == (Object a, Object b){
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == (object)b;
		}

		public static bool operator != (Object a, Object b){
			return !(a == b);
		}

		public static void DontDestroyOnLoad (Object target){
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}

		// Only game objects are destroyed here, with their children, at once rather than at the frame's end.
		public static void Destroy (Object obj){
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children)
				Destroy (child.gameObject);
			go.dead = true;
			Engine.objects.Remove (go);
		}

		public static T FindObjectOfType<T> () where T : Component {
			return Engine.objects.Where (go => go.activeInHierarchy).Select (go => go.GetComponent<T> ()).FirstOrDefault (c => c != null);
		}
	}

	public sealed class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept, dead;
		bool active = true;

		public GameObject (string name){
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		internal override bool destroyed { get { return dead; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find (string name){
			return Engine.objects.FirstOrDefault (go => go.name == name && go.activeInHierarchy);
		}

		public void SetActive (bool value){
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Engine.Enable (this);
		}

		public T AddComponent<T> () where T : Component {
			T component = (T)Activator.CreateInstance (typeof (T), true);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return GetComponents<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () where T : Component {
			return components.OfType<T> ().ToArray ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : Component {
			if (!includeInactive && !activeInHierarchy)
				return new T[0];
			return GetComponents<T> ().Concat (transform.children.SelectMany (child => child.gameObject.GetComponentsInChildren<T> (includeInactive))).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		internal override bool destroyed { get { return gameObject.dead; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : Component {
			return gameObject.GetComponentsInChildren<T> (includeInactive);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if ((object)parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if ((object)value != null)
					value.children.Add (this);
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine){
			Engine.Resume (this, routine);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate){
			Engine.repeats.Add (new Engine.Repeat { target = this, method = methodName, due = time, rate = repeatRate });
		}
	}

	/// <summary>
	/// The host's loop: the open scene's objects, the messages sent to them, and one frame at a time.
	/// </summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Repeat> repeats = new List<Repeat> ();
		static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>> ();

		internal class Repeat {
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		/// <summary>
		/// Calls the named message if the component's class or a base class has it; like Unity, an
		/// exception is printed and the frame goes on.
		/// </summary>
		internal static void Send (Component component, string message){
			for (Type type = component.GetType (); type != null; type = type.BaseType) {
				MethodInfo method = type.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null)
					continue;
				try {
					method.Invoke (component, null);
				} catch (TargetInvocationException e) {
					Console.WriteLine (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
				}
				return;
			}
		}

		/// <summary>
		/// Awake once, then OnEnable, for an object that has become active and its active children.
		/// </summary>
		internal static void Enable (GameObject go){
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour> ()) {
				if (!behaviour.awoken) {
					behaviour.awoken = true;
					Send (behaviour, "Awake");
				}
				if (go.activeInHierarchy)
					Send (behaviour, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToList ())
				if (child.gameObject.activeInHierarchy)
					Enable (child.gameObject);
		}

		static bool Kept (GameObject go){
			return go.kept || (go.transform.parent != null && Kept (go.transform.parent.gameObject));
		}

		internal static void Load (Action build){
			foreach (GameObject go in objects)
				go.dead = !Kept (go);
			objects.RemoveAll (go => go.dead);
			int first = objects.Count;
			build ();
			foreach (GameObject go in objects.Skip (first).ToList ())
				if (go.transform.parent == null && go.activeInHierarchy)
					Enable (go);
		}

		internal static void Quit (){
			foreach (GameObject go in objects)
				go.dead = true;
			objects.Clear ();
			repeats.Clear ();
			routines.Clear ();
			Input.released.Clear ();
			Time.timeScale = 1;
		}

		/// <summary>
		/// One frame of the given length: Start where due, Update, invokes and coroutines.
		/// </summary>
		public static void Frame (float seconds){
			Time.deltaTime = seconds * Time.timeScale;
			List<MonoBehaviour> behaviours = objects.SelectMany (go => go.GetComponents<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.awoken && !behaviour.started && Live (behaviour)) {
					behaviour.started = true;
					Send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.started && Live (behaviour))
					Send (behaviour, "Update");
			repeats.RemoveAll (repeat => repeat.target.gameObject.dead);
			foreach (Repeat repeat in repeats.ToList ()) {
				repeat.due -= Time.deltaTime;
				if (repeat.due <= 0) {
					repeat.due += repeat.rate;
					Send (repeat.target, repeat.method);
				}
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in routines.ToList ()) {
				WWW www = routine.Value.Current as WWW;
				if (www != null && !www.isDone)
					continue;
				routines.Remove (routine);
				if (!routine.Key.gameObject.dead)
					Resume (routine.Key, routine.Value);
			}
			Input.released.Clear ();
		}

		static bool Live (MonoBehaviour behaviour){
			return !behaviour.gameObject.dead && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine){
			if (routine.MoveNext ())
				routines.Add (new KeyValuePair<MonoBehaviour, IEnumerator> (owner, routine));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public static readonly Vector3 zero = new Vector3 (0, 0, 0);

		public Vector3 (float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b){
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public override string ToString (){
			return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Bounds {
		public Vector3 size;
	}

	/// <summary>
	/// An orthographic camera on a screen of pixelWidth x pixelHeight.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5;
		public int pixelWidth = 1280, pixelHeight = 720;

		public static Camera main { get { return FindObjectOfType<Camera> (); } }

		public Vector3 ScreenToWorldPoint (Vector3 position){
			float halfWidth = orthographicSize * pixelWidth / pixelHeight;
			return new Vector3 (transform.localPosition.x + (position.x * 2 / pixelWidth - 1) * halfWidth,
				transform.localPosition.y + (position.y * 2 / pixelHeight - 1) * orthographicSize, position.z);
		}
	}

	/// <summary>
	/// Placeholder art: a sprite is only its name, a renderer's bounds only the size the scene gives.
	/// </summary>
	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Vector3 size;

		public Bounds bounds { get { return new Bounds { size = size }; } }
	}

	public class AudioSource : Component {
		public bool isPlaying { get; private set; }

		public void Play (){
			isPlaying = true;
		}

		public void Stop (){
			isPlaying = false;
		}
	}

	public static class Time {
		public static float timeScale = 1;

		public static float deltaTime { get; internal set; }
	}

	public static class Mathf {
		public static float Round (float f){
			return (float)Math.Round (f);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max){
			return random.Next (min, max);
		}

		public static float value { get { return (float)random.NextDouble (); } }
	}

	public static class Debug {
		public static void Log (object message){
			Console.WriteLine (message);
		}
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode> ();

		public static bool GetKeyUp (KeyCode key){
			return released.Contains (key);
		}

		/// <summary>
		/// The host's way to release a key: GetKeyUp answers true for it in the next frame.
		/// </summary>
		public static void Release (KeyCode key){
			released.Add (key);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string identifier = "";

		public static void OpenURL (string url){
			Console.WriteLine ("OpenURL " + url);
		}

		/// <summary>
		/// Saves PlayerPrefs and ends the run: every object goes, kept ones too.
		/// </summary>
		public static void Quit (){
			PlayerPrefs.Save ();
			Engine.Quit ();
		}
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }

		public static string operatingSystem { get { return Environment.OSVersion.ToString (); } }
	}

	/// <summary>
	/// Kept in the file at path, a key and its value a line, read at first use and written by Save.
	/// </summary>
	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static Dictionary<string, string> Prefs (){
			if (prefs == null || loadedFrom != path) {
				loadedFrom = path;
				prefs = File.Exists (path) ? File.ReadAllLines (path).Select (line => line.Split ('\t')).ToDictionary (pair => pair [0], pair => pair [1]) : new Dictionary<string, string> ();
			}
			return prefs;
		}

		public static int GetInt (string key, int defaultValue = 0){
			string value;
			int number;
			return Prefs ().TryGetValue (key, out value) && int.TryParse (value, out number) ? number : defaultValue;
		}

		public static void SetInt (string key, int value){
			Prefs () [key] = value.ToString ();
		}

		public static string GetString (string key, string defaultValue = ""){
			string value;
			return Prefs ().TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetString (string key, string value){
			Prefs () [key] = value;
		}

		public static void Save (){
			File.WriteAllLines (path, Prefs ().Select (pair => pair.Key + "\t" + pair.Value));
		}
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value){
			fields.Add (new KeyValuePair<string, string> (fieldName, value));
		}
	}

	/// <summary>
	/// A real HTTP POST of the form's fields; a coroutine that yields it resumes once it is done.
	/// </summary>
	public class WWW {
		static readonly HttpClient client = new HttpClient ();
		readonly Task<HttpResponseMessage> post;

		public WWW (string url, WWWForm form){
			post = client.PostAsync (url, new FormUrlEncodedContent (form.fields));
		}

		public bool isDone { get { return post.IsCompleted; } }

		public string error {
			get {
				if (!post.IsCompletedSuccessfully)
					return post.Exception == null ? "timed out" : post.Exception.GetBaseException ().Message;
				return post.Result.IsSuccessStatusCode ? null : (int)post.Result.StatusCode + " " + post.Result.ReasonPhrase;
			}
		}

		public string text { get { return post.Result.Content.ReadAsStringAsync ().Result; } }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SpaceAttribute : Attribute {
	}
}

namespace UnityEngine.UI {

	public class Image : Component {
		public Sprite sprite;
	}

	public class Text : Component {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

		/// <summary>
		/// The host's way to add a scene: build makes its objects as its scene file would hold them.
		/// </summary>
		public static void Register (string name, Action build){
			scenes [name] = build;
		}

		/// <summary>
		/// Drops the open scene's objects but those given to DontDestroyOnLoad, then builds and wakes
		/// the named one.
		/// </summary>
		public static void LoadScene (string name){
			Engine.Load (scenes [name]);
		}
	}
}
