/*
 * Runs a grabbable mushroom that tears off when pulled. After Stick marks it connected, Update
 * measures how far the GrabTrigger child has moved from its start and detaches it past
 * detachDistance. Detaching plays sounds and particles, triggers the Destroy animation and hides
 * the shake trigger. It then starts a coroutine that disables the joints and grab parts, fades the
 * sprite over one second and destroys the object three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MushroomScript : MonoBehaviour {

	Vector3 startingPosition;
	public float detachDistance = 0.5f;
	
	bool stickyConnected;
	

	
	bool detached;
	
	AudioSource aud;
	
	public AudioClip detachSound;
	public AudioClip disappearSound;
	public AudioClip shakeSound;
	
	ParticleSystem detachPsys;
	ParticleSystem disappearPsys;

	Transform detachPoint;
	
	SpriteRenderer rend;
	
	GameObject col;
	
	Animator anim;
	
	Transform grabTrigger;

	// Use this for initialization
	void Start () {
		aud = GetComponent <AudioSource>();
		col = transform.Find ("Collider").gameObject;
		detachPoint = transform.Find ("DetachEffect");
		detachPsys = detachPoint.GetComponent <ParticleSystem>();
		disappearPsys = transform.Find ("MushroomPoof").GetComponent <ParticleSystem>();
		anim = GetComponentInChildren <Animator>();
		
		grabTrigger = transform.Find ("GrabTrigger");
		// The rest position comes from GrabTrigger, because that child's movement is what Update
		// measures.
		startingPosition = grabTrigger.position;
		rend = grabTrigger.GetComponent <SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (stickyConnected && !detached) {
			// For example, with detachDistance 0.5 a pull of 0.6 units detaches; the detached flag
			// stops this from firing again.
			if ((startingPosition - grabTrigger.position).magnitude > detachDistance) {
				Detach();
			}
		}
	}
	
	void Detach () {
		detached = true;
		aud.PlayOneShot (detachSound);
		detachPsys.Play ();
		disappearPsys.Play ();
		anim.SetTrigger ("Destroy");
		transform.Find ("ShakeTrigger").gameObject.SetActive(false);
		StartCoroutine (Disappear ());
	}
	
	IEnumerator Disappear () {
		DisableGrab ();
		col.SetActive (false);
		aud.PlayOneShot (disappearSound);
		float t = 0.0f;
		float fadeDuration = 1.0f;
		Color startColour = rend.color;
		Color endColour = new Color (startColour.r, startColour.g, startColour.b, 0.0f);
		while (t < 1.0f) {
			// At 60 fps each step adds about 0.017, so the fade takes about 60 frames; Color.Lerp
			// clamps t, so an overshoot still ends at alpha 0.
			t += Time.deltaTime/fadeDuration;
			rend.color = Color.Lerp (startColour, endColour, t);
			yield return new WaitForEndOfFrame ();
		}
		
		yield return new WaitForEndOfFrame ();
		
		Destroy (gameObject, 3);
	}
	
	void DisableGrab () {
		foreach (SpringJoint2D joint in GetComponentsInChildren <SpringJoint2D> ()) {
			joint.enabled = false;
		}
		grabTrigger.GetComponent <CircleCollider2D>().enabled = false;
		grabTrigger.GetComponent <AudioSource>().enabled = false;
		grabTrigger.Find("MushroomShadow").gameObject.SetActive (false);
	}
	
	public void Stick () {
		stickyConnected = true;
		anim.SetTrigger ("Shake");
	}
	
	public void Shake () {
		anim.SetTrigger ("Shake");
		aud.PlayOneShot (shakeSound);
	}
}
