using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerTargetIndicatorScript : MonoBehaviour {
	
	//x Script for things that should fly to another object
	
	public GameObject target;
	Vector2 dir;
	public float forceMultiplier=1;
	public float waypointThreshold=0.5f;
	public bool seekTheTarget=false;
	ParticleSystem particles;
	Vector2 originalPosition;
	bool timerIsValid=false;
	public float lifetimeAfterWaypoint=2;
	
	// Use this for initialization
	void Start () {
		particles = GetComponent<ParticleSystem>();
		originalPosition = transform.position;
	}
	
	IEnumerator CutoffTime() {
		timerIsValid=true;
		yield return new WaitForSeconds(lifetimeAfterWaypoint);
		if(timerIsValid) {
			Reset();
		}
	}
	
	void Reset() {

		// Switches emission off, snaps back to the start position at rest and stops seeking.
		particles.enableEmission=false;
		transform.position=originalPosition;
		GetComponent<Rigidbody2D>().velocity=Vector2.zero;
		seekTheTarget=false;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		//x Fly towards the target
		if(seekTheTarget) {
			
			dir = new Vector2(target.transform.position.x - transform.position.x, target.transform.position.y - transform.position.y);
			
			//x If we're not close enough, fly towards the target
			if(dir.magnitude>waypointThreshold) {
				// The force has a fixed size of forceMultiplier whatever the distance, and is
				// added every physics step until within waypointThreshold.
				GetComponent<Rigidbody2D>().AddForce(dir.normalized*forceMultiplier);
			}
			//x If we're close enough, disappear and reset position
			else {
					Reset ();
			}
		}
		
		//x If the particles are playing but we're not seeking, restart them
		if(particles.enableEmission && !seekTheTarget) {
			// After SeekOff this returns the object to its start on the next physics step. Reset
			// turns emission off, so it runs only once.
			Reset();
		}
		//x if we are seeking but the particles aren't playing, start playing
		if(!particles.enableEmission && seekTheTarget) {
			// Emission starts here rather than in SeekOn, so particles appear from the next
			// physics step.
			particles.enableEmission=true;
		}
	}
	
	void SetTarget(GameObject trg) {
		target = trg;
	}
	
	void SeekOn() {
		seekTheTarget=true;
	}
	
	void SeekOff() {
		seekTheTarget=false;
	}
}
