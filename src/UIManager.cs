using UnityEngine;
using UnityEngine.UI;

public class UIManager : Singleton<UIManager> {

	public Text distanceText;

	private UIManager (){}

	public void UpdateDistance (float distance){
		distanceText.text = distance.ToString ();
	}

	/// <summary>
	/// The game scene's play button: the game starts paused, this sets time going.
	/// </summary>
	public void PlayBtn_Onclick(){
		Time.timeScale = 1;
	}
}
