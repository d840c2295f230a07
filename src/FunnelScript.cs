/*
 * When a collider named "GooeyGoo" enters, secondCollider becomes a trigger. When it leaves,
 * secondCollider turns solid again and the goo is sent GooeyEnterFunnel with pauseTime. The sound
 * and particles then play pauseTime seconds later.
 */
using UnityEngine;
using System.Collections;

public class FunnelScript : MonoBehaviour {
	public Collider2D secondCollider;
	AudioSource aud;
	
	public float pauseTime = 0.3f;
	public GameObject particleObject;
	ParticleSystem pSys;
	
	void Start () {
		aud = GetComponent<AudioSource>();
		
		if (particleObject)
			pSys = particleObject.GetComponent<ParticleSystem>();
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.name == "GooeyGoo" && secondCollider)
			secondCollider.isTrigger = true; // to not interfere with the sticking of Goo
	}
	
	void OnTriggerExit2D (Collider2D collider) {
		if (collider.name == "GooeyGoo") {	
			if (secondCollider)
				secondCollider.isTrigger = false;
			
		  	// The delay matches the pause passed to the goo, so the effects fire when it resumes.
		  	StartCoroutine(DelayedExitEffects());
			
			collider.SendMessage("GooeyEnterFunnel", pauseTime);
		}
	}
	
	IEnumerator DelayedExitEffects() {
		yield return new WaitForSeconds(pauseTime);

		if (aud)
			aud.Play();

		if (pSys)
			pSys.Play();
	}
}
