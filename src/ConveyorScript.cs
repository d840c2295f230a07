/*
 * Pushes Goo bodies along the line from startPoint to endPoint while running. When triggerCount
 * reaches triggerLimit, the conveyor either reverses or leaves its default running or halted
 * state; falling below the limit switches it back. A one-use conveyor ignores every call after its
 * first activation. Halting zeroes the force and freezes the roll animation, or for steam
 * conveyors stops emission.
 */
using UnityEngine;

public class ConveyorScript : MonoBehaviour {
	Animator animator;
	public float moveForce = 10;
	float origForce;
	public GameObject startPoint;
	public GameObject endPoint;
	Vector2 dir;
	public int triggerLimit = 1;
	public bool normalizedForce = true;
	public bool isHaltedByDefault = false;
	public bool isOneUseOnly;
	public bool toggleReverseOnActivation;
	public bool isReverse = false;
	bool isHalted;
	int triggerCount = 0;
	int activationCount = 0;
	public float maxVelocity = 15;
	public bool isSteam;
	public bool isGravitywellish;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		dir = endPoint.transform.position - startPoint.transform.position;
		// The force is negated before origForce is saved, so Run later restores the reversed sign.
		if (isReverse) {
			moveForce = -moveForce;
			animator.Play("conv_roll_reverse");
		}

		origForce = moveForce;
		if (isHaltedByDefault) {
			Halt();		
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Activate()
	{
		if (activationCount > 0 && isOneUseOnly) {
			return;		
		}
		triggerCount++;
		// With triggerLimit 2, the first Activate only counts; the second halts a default-running
		// conveyor or runs a default-halted one.
		if (triggerCount >= triggerLimit) {
			activationCount++;
			if (toggleReverseOnActivation) {
				Reverse ();
			} else {
				if (isHaltedByDefault && isHalted) {
					Run ();	
				} 
				if (!isHaltedByDefault && !isHalted) {
					Halt();
				}
			}
		}
	}

	void Deactivate()
	{
		if (activationCount > 0 && isOneUseOnly) {
			return;		
		}
		triggerCount--;
		if (triggerCount < triggerLimit) {
			if (!isHaltedByDefault && isHalted) {
				Run ();	
			}
			if (isHaltedByDefault && !isHalted) {
				Halt ();	
			}			
		}
	}

	void Reverse()
	{
		moveForce = -moveForce;
		if(isReverse)
		{
			animator.Play("conv_roll");
		}
		if(!isReverse)
		{
			animator.Play("conv_roll_reverse");
		}
		isReverse = !isReverse;
	}

	void Run()
	{
		isHalted = false;
		moveForce = origForce;
		if(!isSteam)
		{
			animator.StopPlayback();
		}
		if(isSteam)
		{
			GetComponent<ParticleSystem>().enableEmission = true;
		}
	}

	void Halt()
	{
		isHalted = true;
		moveForce = 0;
		if (!isSteam) {
			// StartPlayback puts the animator in playback mode, which freezes the roll;
			// StopPlayback in Run resumes it.
			animator.StartPlayback ();		
		} 
		if (isSteam) {
			GetComponent<ParticleSystem>().enableEmission = false;		
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.tag == "Goo" && !isHalted && other.GetComponent<Rigidbody2D>()) 
		{
			// Bodies already faster than maxVelocity on either axis get no push, which caps the
			// speed the conveyor adds.
			if (Mathf.Abs (other.GetComponent<Rigidbody2D> ().velocity.x) > maxVelocity
				|| Mathf.Abs (other.GetComponent<Rigidbody2D> ().velocity.y) > maxVelocity) 
			{
				return;
			}
			if (isGravitywellish) {
				if (normalizedForce) {
					other.gameObject.GetComponent<Rigidbody2D> ().AddForce (dir.normalized * moveForce);
				}
				if (!normalizedForce) {
					other.gameObject.GetComponent<Rigidbody2D> ().AddForce (dir * moveForce);
				}
			} else 
			{
				// Outside gravity-well mode the push goes straight into velocity, ignoring mass: a
				// force of 10 adds 10 per physics step.
				other.GetComponent<Rigidbody2D>().velocity += dir.normalized * moveForce;
			}
		}
	}

}
