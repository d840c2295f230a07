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
}
