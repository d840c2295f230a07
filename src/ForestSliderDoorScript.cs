/*
 * Drives a grabber made of a tail piece on a motorised slider joint and a head piece that a hinge
 * ties to the grabbed end. StopGrab breaks the hinge and runs the tail motor, and hides grabEnd.
 * StartGrab stops the motor and enables the head's move-to script, then a coroutine polls the
 * head's distance to fruityEnd until it is close enough. At that point it re-enables the hinge and
 * calls Withdraw. Withdraw runs the tail motor again and sets a flag, so Update checks each frame
 * for the slider's upper limit. There the tail stops and grabEnd is shown again.
 */
using UnityEngine;
using System.Collections;

public class ForestSliderDoorScript : MonoBehaviour {
	public GameObject grabberHeadpiece; // Moving (headpiece) hitting rigidbody is set static
	public GameObject grabberTailpiece; // Aimless moving controlled by switch (when grab is activated, moves to rigidbod)
	
	public GameObject grabEnd;
	
	public GameObject fruityEnd; // Ending that will be grabbed and kinematic headpiece will follow it until reaches or is touches
	
	SliderJoint2D tailSlider; // SliderJoint affected by StartGrab() & StopGrab()
	HingeJoint2D headHinge; // Connects the headpiece to the grabbed end
	SimpleMoveToScript headMovetoScript;
		
	bool measureTailPosition;
	bool stickyConnected;
	public AudioClip grabSound, ungrabSound;
	AudioSource aud;
	
	ParticleSystem detachEffect;
	
	/// <summary>
	/// Starts true, so an Unstick before any StopGrab withdraws instead of starting a new grab.
	/// </summary>
	bool isConnected = true;

	void Start () 
	{ 
	    tailSlider = grabberTailpiece.GetComponent<SliderJoint2D>();
        headHinge = grabberHeadpiece.GetComponent<HingeJoint2D>();
		
		headMovetoScript = grabberHeadpiece.GetComponent<SimpleMoveToScript>();
		
		aud = GetComponent<AudioSource>();
		aud.spatialBlend = 0;
		
		detachEffect = grabberHeadpiece.transform.Find("SliderPoofEffect").GetComponent<ParticleSystem>();
	}
	
	
	void Update () {
		if (measureTailPosition)
			MeasureLimit();
	}
	
	public void StopGrab() {
		detachEffect.Play();		
		
		isConnected = false;
		
		headHinge.enabled = false;
		
		tailSlider.useMotor = true;
		
		PlaySound(ungrabSound);
		
		grabEnd.SetActive(false);
	}
	
	// Switch variants
	public void Stick() {		
		// While this is set, MeasureLimit leaves the tail non-kinematic when it reaches its limit.
		stickyConnected = true;
		
		grabberTailpiece.GetComponent<Rigidbody2D>().isKinematic = false;
	}
	
	public void Unstick() {
		stickyConnected = false;
		// A connected head is pulled back, and a detached head (after StopGrab) starts a new grab.
		if (isConnected) {
			Withdraw();
		}
		else {
			StartGrab();
		}
	}

	public void StartGrab() {
		tailSlider.useMotor = false;	
		headMovetoScript.enabled = true;
		
		StartCoroutine("MeasureDistance");
	}
	
	IEnumerator MeasureDistance() {		
		Vector2 vec = Vector2.zero;
		while (true) {
			vec.Set(grabberHeadpiece.transform.position.x - fruityEnd.transform.position.x, grabberHeadpiece.transform.position.y - fruityEnd.transform.position.y);
			// Under 1 unit counts as reached, and it is checked only every 0.1 s, so the head can
			// end up to one step inside that radius.
			if (vec.magnitude < 1f)
				break;
			
			yield return new WaitForSeconds(0.1f);
		}
		
		headHinge.enabled = true;
		isConnected = true;
		
		PlaySound(grabSound);
		
		Withdraw();
	}
	
	void Withdraw() {		
		headMovetoScript.enabled = false;
		
		tailSlider.useMotor = true;
		measureTailPosition = true;
	}
		
	void MeasureLimit() {
		if (tailSlider.limitState == JointLimitState2D.UpperLimit) {
			// Unless the sticky switch is held, the tail is made kinematic, which holds it at the
			// limit.
			if (!stickyConnected) {
				grabberTailpiece.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			measureTailPosition = false;
			
			tailSlider.useMotor = false;
			
			grabEnd.SetActive(true);
		}
	}
	
	
	void PlaySound (AudioClip cliptoplay) {
		// A missing source or clip just skips the sound.
		if (!aud || !cliptoplay)
			return;
		
		aud.clip = cliptoplay;
		aud.Play();
	}
}
