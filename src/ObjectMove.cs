using UnityEngine;

/// <summary>
/// Base of the scrolling objects: each moves left by speedChange units a second and says where it
/// starts and ends.
/// </summary>
public abstract class ObjectMove : MonoBehaviour {

	protected SpriteRenderer spriteRender;
	protected float startPos;
	protected float endPos;

	public float speed;
	protected float speedChange;

	protected virtual void Awake ()
	{
		spriteRender = GetComponent<SpriteRenderer> ();
		speedChange = speed;
		SetStartPosAndEndPos ();
	}

	protected abstract void SetStartPosAndEndPos ();

	protected virtual void Update ()
	{
		transform.localPosition += new Vector3 (-speedChange * Time.deltaTime, 0, 0);
	}
}
