/*
 * Finds the Music object on Awake. Play fades the music in only if it is not already playing, then
 * exposes its AudioSource.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour
{
	GameObject go;
	public AudioSource audioSource;

	public void Awake() {
		go = GameObject.Find("Music");
	}

	public void Play() {
		if (go && !go.GetComponent<AudioSource> ().isPlaying) {
			go.GetComponent<MusicControl>().FadeIn();
		}
		if (go)
			audioSource = go.GetComponent<AudioSource> ();

	}
}
