using UnityEngine;

public class SimpleAnimationScript : MonoBehaviour {
	
	//x Script for things that need a simple animation, rotation or otherwise
	Animation anim;
	
	AudioSource aud;
	
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animation>();
		aud = GetComponent<AudioSource>();
	}
	
	void Activate() {
		// Replays the default clip on each Activate. Deactivate is empty, so the animation is
		// never stopped here.
		anim.Play();
	}
	
	void Deactivate() {
		
	}
	
	public void PlaySound(AudioClip sound) {
		if(aud) {
			// PlayOneShot lets clips overlap instead of replacing the current one.
			aud.PlayOneShot(sound);
		}
	}
}
