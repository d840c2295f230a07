/*
 * Emits particles from its own or another object's ParticleSystem, with an optional sound, in
 * three ways: on a repeating timer, when a matching collider enters its trigger, and through the
 * public Emit overloads.
 */
using UnityEngine;
using System.Collections;

public class ParticleEmissionScript : MonoBehaviour {
	public int emissionCount;
	public GameObject particlesystemObject;
	ParticleSystem pSys;
	string enteredName;
	public string requiredName;
	public float cooldownTime;
	float lastTime;
	public bool usePeriodicalEmission;
	public float maxDeviation;
	public float probability = 100f;
	public float standardInterval = 1f;
	AudioSource aud;
	public AudioClip[] audClips;


	void Start () {
		if (particlesystemObject == null) {
			pSys = GetComponent<ParticleSystem>();
		} else {
			pSys = particlesystemObject.GetComponent<ParticleSystem>();
		}
		aud = GetComponent<AudioSource>();

		if (usePeriodicalEmission) {
			StartCoroutine("ParticleTimer");
		}
	}

	IEnumerator ParticleTimer () {
		while (true) {
			// A random clip is picked each cycle only if clips exist; otherwise the source plays
			// whatever clip it already has.
			if (audClips.Length > 0) {
				aud.clip = audClips[Random.Range(0,audClips.Length)];
			}
			if (aud) {
				aud.Play();
			}
			pSys.Emit(emissionCount);

			// Example: standardInterval 1 and maxDeviation 0.5 give waits between 1 and 1.5
			// seconds.
			yield return new WaitForSeconds(standardInterval + Random.Range(0f,maxDeviation));
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (Time.time < lastTime+cooldownTime) {
			return;
		}
		enteredName = other.name;
		// An empty requiredName accepts every collider.
		if (requiredName == string.Empty || enteredName.Equals(requiredName)) {
			// The integer Random.Range returns 0 to 99, so probability 30 passes on 0 to 30, 31
			// times in 100, and 100 always passes. A failed roll does not set lastTime, so it
			// starts no cooldown.
			if (Random.Range(0,100) > probability) { //Probability fail, do not emit.
				return;
			} 
			// Unlike Emit, a clip that is already playing is not restarted.
			if (aud && !aud.isPlaying) {
				aud.Play();
			}
			lastTime = Time.time;
			pSys.Emit(emissionCount);
		}
	}

	public void Emit() {
		if (aud) {
			aud.Play();
		}
		pSys.Emit(emissionCount);
	}
	public void Emit(int emitCount) {
		if (aud) {
			aud.Play();
		}
		pSys.Emit(emitCount);
	}
}
