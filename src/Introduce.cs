/*
 * Title screen: shows and toggles the sound setting kept in PlayerPrefs under "Sound" (default
 * on), and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Introduce : MonoBehaviour {

	public Image soundBtn;
	public Sprite soundOn;
	public Sprite soundOff;

	public AudioSource titleAudio;

	private Introduce (){}
		
	void Start () {
	
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
			
			soundBtn.sprite = soundOn;

			titleAudio.Play ();
		
		} else {
			soundBtn.sprite = soundOff;
		}
	}

	public void SoundOnOff(){

		// Flips the stored flag, swaps the icon, and starts or stops the title music to match.
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
			
			soundBtn.sprite = soundOff;
			PlayerPrefs.SetInt ("Sound", 0);

			titleAudio.Stop ();
		
		} else {
			soundBtn.sprite = soundOn;	
			PlayerPrefs.SetInt ("Sound", 1);

			titleAudio.Play ();
		}
	}

	public void PlayBtn_Onclick(){
		SceneManager.LoadScene ("Game");
	}
}
