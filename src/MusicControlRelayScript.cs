using UnityEngine;
using UnityEngine.UI;

public class MusicControlRelayScript : MonoBehaviour {
	MusicControl musicScript;
	
	void Awake () {
		// Requires MainCamera with a child Music holding MusicControl when this object wakes.
		musicScript = GameObject.Find ("MainCamera").transform.Find ("Music").GetComponent <MusicControl>();
	}
	
	public void UpdateListenerVolume () {
		musicScript.UpdateAudioListenerVolume ();
	}
	
	public void OptionsMute () {
		musicScript.OptionsMute ();
	}
	
	//The options menu's music button: flips "musicMuted" between 0 and 1 and applies it
	public void ToggleMusicMute () {
		PlayerPrefs.SetInt ("musicMuted", 1 - PlayerPrefs.GetInt ("musicMuted", 0));
		OptionsMute ();
	}
	
	//The options menu's sound button: flips "sfxMuted" between 0 and 1 and applies it
	public void ToggleSfxMute () {
		PlayerPrefs.SetInt ("sfxMuted", 1 - PlayerPrefs.GetInt ("sfxMuted", 0));
		UpdateListenerVolume ();
	}
}
