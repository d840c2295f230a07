/*
 * Drives door movement effects. MoveStarted starts the Dust particles, and MoveEnded stops them
 * and plays the AudioSource, both cached in Start.
 */
using UnityEngine;

public class GearDoorEffectScript : MonoBehaviour {

	AudioSource aud;
	ParticleSystem dustPsys;

	private void Start(){
		aud = GetComponent<AudioSource>();
		dustPsys = transform.Find("Dust").GetComponent<ParticleSystem>();
	}
	
	private void MoveEnded(){
		dustPsys.Stop();
		aud.Play();
	}
		
	private void MoveStarted(){
		dustPsys.Play();
	}
	
	
	private void Activate(){
	}
}
