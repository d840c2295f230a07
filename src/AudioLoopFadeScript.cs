/*
 * Plays a looping clip and any listed particle systems while the Rigidbody2D moves faster than
 * thresholdV. When it slows, the particles stop and the sound fades out. isLooping makes each
 * change happen once per crossing rather than every frame, and Disable stops everything until
 * Enable.
 */
using UnityEngine;
using System.Collections;

public class AudioLoopFadeScript : MonoBehaviour {
	public float thresholdV = 0.1f;
	private bool isLooping;
	public AudioClip loopClip;
	private AudioSource aud;
	private Rigidbody2D body;
	private float startVolume;
	private bool isActive = true;
	public GameObject[] moveParticlesObject;
	private ParticleSystem[] pSys;
	private bool useParticles;
	
	// Use this for initialization
	void Start () {
		if(moveParticlesObject.Length > 0) {
			useParticles = true;
			pSys = new ParticleSystem[moveParticlesObject.Length];
			for(int i = 0; i < pSys.Length; i++) {
				pSys[i] = moveParticlesObject[i].GetComponent<ParticleSystem>();
			}
		}
		aud = GetComponent<AudioSource>();
		aud.spatialBlend = 0f;
		body = GetComponent<Rigidbody2D>();
		startVolume = aud.volume;
		aud.clip = loopClip;
	}
	
	void Update() {
		if(!isActive) {
			return;
		}
			
		if(body.velocity.magnitude > thresholdV && !isLooping) {
			aud.loop = true;
			// The string overload is used because a coroutine started by name can only be stopped
			// by name.
			StopCoroutine("Fade");
			aud.volume = startVolume;
			aud.Play();
			if(useParticles) {
				for(int i = 0; i < pSys.Length; i++) {
					pSys[i].loop = true;
					pSys[i].Play();
				}
			}
			isLooping = true;
		}
		else if(body.velocity.magnitude <= thresholdV && isLooping) {
			aud.loop = false;
			isLooping = false;
			if(useParticles) {
				for(int i = 0; i < pSys.Length; i++) {
					pSys[i].loop = false;
					pSys[i].Stop();
				}
			}
			StopCoroutine("Fade");
			StartCoroutine("Fade");
		}
	}
	
	private IEnumerator Fade() {
		for(int i = 0; i < 5; i++) {
			// Five steps of 0.06 seconds: with a startVolume of 1 the volume goes 1, 0.8, 0.6,
			// 0.4, 0.2, then the clip stops and the volume is reset for the next play.
			aud.volume = startVolume - (i * 0.2f);
			yield return new WaitForSeconds(0.06f);
		}
		aud.Stop();
		aud.volume = startVolume;
	}
	
	public void Disable() {
		isActive = false;
		isLooping = false;
		StopCoroutine("Fade");
		aud.Stop();
		aud.volume = startVolume;
		aud.loop = false;
	}
	
	public void Enable() {
		isActive = true;
	}
}
