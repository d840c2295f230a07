/*
 * Wraps this object's particle system and its Smoke child. Play starts only the main one, StopLoop
 * stops both, and Start must run before either.
 */
using UnityEngine;

public class LeakScript : MonoBehaviour {
	private ParticleSystem psys;
	private ParticleSystem secondPsys;

	// Use this for initialization
	void Start () {
		psys = this.GetComponent<ParticleSystem>();
		secondPsys = this.transform.Find("Smoke").GetComponent<ParticleSystem>();
	}

	public void Play() {
		psys.Play();
	}

	public void StopLoop() {
		psys.Stop();
		secondPsys.Stop();
	}
}
