using UnityEngine;

/// <summary>
/// Instance is the T that woke last; null before any has.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	public static T Instance { get; private set; }

	protected virtual void Awake ()
	{
		Instance = this as T;
	}
}
