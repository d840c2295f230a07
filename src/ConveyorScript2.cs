/*
 * Moves Goo and Explosive bodies along the startPoint-to-endPoint line while running. It scrolls
 * the texture of its Belt child through ConvoTilingScript, set up from beltSpeed and tilingSize.
 * At triggerLimit it reverses or leaves its default running or halted state, and below the limit
 * it returns. A one-use conveyor ignores every call after its first activation. Reversing flips
 * both the force sign and the belt.
 */
using UnityEngine;

public class ConveyorScript2 : MonoBehaviour {
	public GameObject startPoint;
	public GameObject endPoint;
	Vector2 dir;
	public bool isHaltedByDefault = false;
	public bool isOneUseOnly;
	public bool toggleReverseOnActivation;
	public bool isReverse = false;
	bool isHalted;
	public float moveForceMultiplier = 285;
	public float beltSpeed;
	public float tilingSize;
	float origForce;
	int triggerCount = 0;
	public int triggerLimit = 1;
	int activationCount = 0;
	ConvoTilingScript beltScript;
	public bool normalizedForce = true;
	public bool isGravitywellish = true;
	public float maxConveyedVelocity = 10;
	// Use this for initialization
	void Start () 
	{
		beltScript = transform.Find ("Belt").GetComponent<ConvoTilingScript> ();
		beltScript.SetStepsize (beltSpeed);
		beltScript.SetTilingDivisor (tilingSize);
		dir = endPoint.transform.position - startPoint.transform.position;
		if (isReverse) {
			moveForceMultiplier = -moveForceMultiplier;
			beltScript.Flip();
		}
		// Stored after the reverse sign flip but before Halt, which would zero it; so Run restores
		// the signed force.
		origForce = moveForceMultiplier;
		if (isHaltedByDefault) {
			Halt();	
			beltScript.Halt();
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
		// For a default-halted belt, an Activate past the limit while it already runs changes
		// nothing, because Run needs isHalted.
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
		// Any Deactivate that leaves the count below the limit restores the default state.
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
		moveForceMultiplier = -moveForceMultiplier;
		beltScript.Flip ();
		isReverse = !isReverse;
	}
	
	void Run()
	{
		isHalted = false;
		moveForceMultiplier = origForce;
		beltScript.Run ();
	}
	
	void Halt()
	{
		isHalted = true;
		moveForceMultiplier = 0;
		beltScript.Halt ();
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (!isHalted) 
		{
			if (other.tag == "Goo" || other.tag == "Explosive") 
			{
				if(other.GetComponent<Rigidbody2D>())
				{
					// The speed check is per axis: with the default limit of 10, a body moving at
					// 12 horizontally is not pushed.
					if (Mathf.Abs (other.GetComponent<Rigidbody2D> ().velocity.x) > maxConveyedVelocity
					    || Mathf.Abs (other.GetComponent<Rigidbody2D> ().velocity.y) > maxConveyedVelocity) {
						return;
					}
					// Gravity-well mode applies a force, so heavier bodies accelerate less;
					// normalizedForce decides whether the push grows with the start-to-end
					// distance.
					if (isGravitywellish) {
						if (normalizedForce) {
							other.gameObject.GetComponent<Rigidbody2D> ().AddForce (dir.normalized * moveForceMultiplier);
						}
						if (!normalizedForce) {
							other.gameObject.GetComponent<Rigidbody2D> ().AddForce (dir * moveForceMultiplier);
						}
					} else {
						// Otherwise the multiplier, 285 by default, is added straight to velocity
						// each physics step.
						other.GetComponent<Rigidbody2D> ().velocity += dir.normalized * moveForceMultiplier;
					}
				}
			}
		}
	}
	
}
