/*
 * Steps a creature through a fixed sequence of move clips. StartMove stops the reaction animation,
 * waits for it to end and plays the current move clip, and StopMove advances to the next clip and
 * blinks. Start caches the audio source, both Animation components and the eye script under the
 * child FifthGoo, sets the first move clip and starts a blink loop. Growl plays a random clip from
 * growlSounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class MeenyScript : MonoBehaviour {
	
	MeenyEyeScript eyeScript;
	
	Animation reactionAnimation;
	Animation moveAnimation;
	
	AudioSource aud;
	
	public AudioClip[] growlSounds;
	
	// Use this for initialization
	void Start () {
		aud = GetComponent < AudioSource> ();
		moveAnimation = GetComponent <Animation>();
		reactionAnimation = transform.Find ("FifthGoo").GetComponent <Animation>();
		eyeScript = transform.Find ("FifthGoo").Find ("Eyes").GetComponent <MeenyEyeScript>();
		
		// Needs at least one entry in moveAnimationClips, since the index starts at 0.
		moveAnimation.clip = moveAnimationClips [moveAnimatinoIndex];
		
		StartCoroutine ("BlinkRoutine");
		
		musicPlayer = GameObject.Find ("Music");
	}
	
	void SteamHit () {
		Growl ();
	}
	
	public void StartIdling () {
	}
	
	IEnumerator StopIdling () {
		reactionAnimation.Stop();
		while (reactionAnimation.isPlaying) {
			yield return new WaitForFixedUpdate();
		}
		ActuallyMove ();
	}
	
	public void Idle () {
	}
	
	public void Growl () {
		if (growlSounds.Length > 0 && aud) {
			aud.clip = growlSounds[Random.Range(0, growlSounds.Length)];
			aud.Play ();
		}
	}
	
	public void Laugh () {
	}
	
	public AnimationClip[] moveAnimationClips;
	public AnimationClip[] idleAnimations;
	
	int moveAnimatinoIndex;
	
	public void StopMove () {
		moveAnimatinoIndex++;
		if (moveAnimatinoIndex < moveAnimationClips.Length) {
			moveAnimation.clip = moveAnimationClips [moveAnimatinoIndex];
		} else {
			// Once the sequence runs out the clip becomes null, so later StartMove calls play
			// nothing.
			moveAnimation.clip = null;
		}
		eyeScript.Blink ();
	}
	
	IEnumerator BlinkRoutine () {
		while (true) {
			// Waits between 2 and 8 seconds before each blink.
			yield return new WaitForSeconds (5 + UnityEngine.Random.Range (-3f, 3f));
			eyeScript.Blink ();
		}
	}
	
	void PlayMoveAnimation (string animationName) {
		moveAnimation.Play (animationName);
		Growl ();
		eyeScript.GetAngry ();
	}
	
	public void StartMove () {
		StartCoroutine ("StopIdling");
	}
	
	void ActuallyMove () {
		if (moveAnimation.clip != null) {
			moveAnimation.Play ();
		}
	}
	
	GameObject musicPlayer;
	
	public void FadeOutMeeneyMusic () {
		musicPlayer.SendMessage ("FadeOutMeeneyMusic");
	}
	
	public void LockDefaultEyes () {
		eyeScript.LockDefaultEyes();
	}
	
	public void PlaySound (AudioClip sound) {
		aud.PlayOneShot (sound);
	}
}
