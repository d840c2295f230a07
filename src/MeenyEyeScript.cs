/*
 * Plays eye animations. A coroutine started in Start sometimes plays a random idle clip, and Blink
 * and GetAngry play named clips. LockDefaultEyes shows the default eyes and clears isActive, which
 * halts both blinking and idling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MeenyEyeScript : MonoBehaviour {
	
	Animation anim;
	
	public GameObject defaultEyes;
	public GameObject angryEyes;
	
	public AnimationClip[] idleAnimations;
	
	// Use this for initialization
	void Start () {
		anim = GetComponent <Animation>();
		StartCoroutine ("Loop");
	}
	
	IEnumerator Loop () {
		while (true) {
			// Checked every half second; Random.value above .93 gives roughly a 7% chance on each
			// check.
			if (!anim.isPlaying && isActive && Random.value > .93 && idleAnimations.Length > 0) {
				anim.Play (idleAnimations [Random.Range (0, idleAnimations.Length)].name);
			}
			
			yield return new WaitForSeconds (.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	bool isActive = true;
	
	public void Blink () {
		if (!isActive) return;
		if (anim.isPlaying) return;
		anim.Play ("MeenyBlink");
	}
	
	public void GetAngry () {
		anim.Play ("meeny_angry");
	}
	
	public void LockDefaultEyes () {
		isActive = false;
		anim.Stop();
		angryEyes.SetActive (false);
		defaultEyes.SetActive (true);
	}
}
