using UnityEngine;
using System.Collections;

/// <summary>
/// Spark burst from "Sparky" contacts, which enables igniter for sparkDuration.
/// </summary>
public class SparkScript : MonoBehaviour {
	ParticleSystem emitter;
	public GameObject igniter;

	public int particleCount = 30;
	public float sparkDuration = 1.0F;

	// Use this for initialization
	void Start () {
		emitter = GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Sparky") {
			emitter.Emit(particleCount);

			if (GetComponent<AudioSource> ()) {
				GetComponent<AudioSource> ().Play ();
			}

			// A later contact restarts the burst, so the igniter stays on sparkDuration after it.
			StopCoroutine ("Ignite");
			StartCoroutine ("Ignite");
		}
	}

	IEnumerator Ignite () {
		igniter.SetActive(true);

		yield return new WaitForSeconds (sparkDuration);

		igniter.SetActive (false);
	}
}
