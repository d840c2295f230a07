/*
 * Plays one-shot clips through the OptionsSFX object's AudioSource, which is looked up in Start.
 * Calls do nothing while that reference is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersistentAudioScript : MonoBehaviour {
	
	AudioSource persistentAud;
	
	// Use this for initialization
	void Start () {
		persistentAud = GameObject.Find ("OptionsSFX").GetComponent <AudioSource> ();
	}
	
	public void PlayPersistent(AudioClip clip) {
		if (persistentAud) {
			persistentAud.PlayOneShot(clip);
		}
	}
}
