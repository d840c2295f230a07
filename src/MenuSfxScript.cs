/*
 * Plays menu sounds. Most clips go through this object's AudioSource, which Start forces to 2D,
 * and are rate-limited to one every 0.1 seconds. Level-select and persistent clips go through the
 * OptionsSFX source, which is found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSfxScript : MonoBehaviour {
	
	public AudioClip okSound;
	public AudioClip backSound;
	public AudioClip deniedSound;
	public AudioClip paperSound;
	
	public AudioClip levelSelectedSound;
	
	AudioSource aud;
	AudioSource persistenAud;

	float lastPlayed;

	// Use this for initialization
	void Start () {
		aud = GetComponent <AudioSource>();
		aud.spatialBlend = 0.0f;
		persistenAud = GameObject.Find ("OptionsSFX").GetComponent <AudioSource>();
	}
	
	void PlaySound (AudioClip clip) {
		if(clip && aud){
			// Time.time stops advancing while timeScale is 0, so without the timeScale check every
			// sound after the first would be dropped while time is stopped.
			if (Time.time - lastPlayed > 0.1f || Time.timeScale < 0.1f) {
				lastPlayed = Time.time;
				// Pitch is reset here because the pitched overload leaves its value on the shared
				// source.
				aud.pitch = 1;
				aud.PlayOneShot (clip);
			}
		}
	}
	
	void PlaySound (AudioClip clip, float pitch) {
		if(clip && aud){
			if (Time.time - lastPlayed > 0.1f || Time.timeScale < 0.1f) {
				lastPlayed = Time.time;
				aud.pitch = pitch;
				aud.PlayOneShot (clip);
			}
		}
	}
	
	public void PlayOkSound () {
		PlaySound (okSound);
	}
	
	public void PlayBackSound () {
		PlaySound (backSound);
	}
	
	public void PlayDeniedSound () {
		PlaySound (deniedSound);
	}
	
	public void PlayPaperSound () {
		PlaySound (paperSound);
	}
	
	public void PlayLevelSelectSound () {
		if(persistenAud && levelSelectedSound){
			persistenAud.PlayOneShot (levelSelectedSound);
		}
	}
	
	public void PlayPersistent(AudioClip clip) {
		if (persistenAud) {
			persistenAud.PlayOneShot(clip);
		}
	}
}
