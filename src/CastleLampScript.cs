/*
 * Makes a castle lamp flicker and arc at random. The Cycle coroutine waits about interval seconds,
 * then starts either a short electric arc with fast flickering or a softer two-second flicker.
 * LampOn and LampOff switch between the dark lens and the light child, and sparks and sounds go
 * with the flickers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CastleLampScript : MonoBehaviour {
    private GameObject darkLensObject;
    private GameObject lightObject;
    private ParticleSystem arcPsys;
    private ParticleSystem sparkPsys;
    private AudioSource aud;
    public float interval;
    public float maxDeviation;
    public AudioClip electricSound;
    public AudioClip flickerSound;
	// Use this for initialization
	void Start () {
        darkLensObject = transform.Find("LampLensDark").gameObject;
        lightObject = transform.Find("LampLight").gameObject;
        arcPsys = transform.Find("ParticlesArc").GetComponent<ParticleSystem>();
        sparkPsys = transform.Find("ParticlesSpark").GetComponent<ParticleSystem>();
        aud = GetComponent<AudioSource>();
        StartCoroutine("Cycle");
	}

    private IEnumerator Cycle() {
        while (true) {
            // The wait is spread evenly around interval; with interval 4 and maxDeviation 1 it
            // falls between 3 and 5 seconds.
            float time = interval + Random.Range(-maxDeviation, maxDeviation);
            yield return new WaitForSeconds(time);
            // The integer Random.Range gives 0 to 9, so values 7 to 9 make an arc about 3 times in
            // 10 and a soft flicker the other 7.
            if (Random.Range(0, 10) > 6) {
                PlayArc();
            } else {
                // Started as its own coroutine, so the cycle's next wait starts at once and runs
                // alongside the flicker.
                StartCoroutine("LightFlicker", 2f);
            }
        }
    }

    private void PlayArc() {
        arcPsys.Play();
        aud.PlayOneShot(electricSound);
        PlaySpark();
        StartCoroutine("FastFlicker", 1f);
    }

    private void EmitSparks(int count) {
        sparkPsys.Emit(count);
    }


    private IEnumerator FastFlicker(float duration) {
        float startTime = Time.time;
        while (Time.time < startTime + duration) {
            LampOff();
            EmitSparks(3);
            float rand = Random.Range(0.03f, 0.2f);
            // Each step keeps the lamp off for rand seconds and on for half that, so with rand 0.1
            // it is off for 0.1 s and on for 0.05 s.
            yield return new WaitForSeconds(rand);
            LampOn();
            yield return new WaitForSeconds(rand/2f);
        }
    }

    private IEnumerator LightFlicker(float duration) {
        float startTime = Time.time;
        while (Time.time < startTime + duration)
        {
            // Checked every 0.05 s or so, giving about a 10% chance per step of a 0.1 s blackout
            // with 2 to 7 sparks, since the integer upper bound 8 is excluded.
            if (Random.Range(0, 100) < 10) {
                LampOff();
                EmitSparks(Random.Range(2, 8));
                aud.PlayOneShot(flickerSound);
                yield return new WaitForSeconds(0.1f);
                LampOn();
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void LampOn() {
        darkLensObject.SetActive(false);
        lightObject.SetActive(true);

    }

    private void LampOff() {
        darkLensObject.SetActive(true);
        lightObject.SetActive(false);
    }

    private void PlaySpark() {
        sparkPsys.Play();
    }
}
