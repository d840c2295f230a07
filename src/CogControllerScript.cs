/*
 * Runs a gear-and-door machine from counted activations. Once triggerCount reaches triggerLimit,
 * the machine turns on the gear's hinge motor and lets the door slide. It also plays dust and
 * sigil effects, locks the registered triggers, and shifts the door's goo colliders toward the
 * direction of travel. The door's limit children report through DoorLimitHit, which stops the
 * motors, reverses motor direction for the next run and unlocks the triggers. A movable gear
 * counts as unplaced until GearPlaced arrives; until then, stopping eases it onto a 30-degree step
 * instead of freezing it. When the last activation is released, the collider shift is undone and
 * the machine stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(HingeJoint2D))]
public class CogControllerScript : MonoBehaviour {
	public GameObject targetGear;
	public GameObject targetDoor;
	public int triggerLimit = 1;
	/// <summary>
	/// Activate calls minus Deactivate calls: the machine starts when this reaches triggerLimit and
	/// stops when it falls back to zero.
	/// </summary>
	int triggerCount;
	ArrayList triggerList;
	GameObject tempObject;
	public bool targetGearMovable = false;
	HingeJoint2D hinge;
	CogSigilScript sigil;
	Quaternion startingAngle;
	float gearMotorspeed;
	bool comingToStop;
	Rigidbody2D gearBody;
	Rigidbody2D doorBody;
	ParticleSystem doorDustPsys;
	/// <summary>
	/// ID of the limit that last stopped the door; a repeated report from the same ID is ignored.
	/// </summary>
	int lastLimitHitSenderID;
	GameObject gooColliders;
	/// <summary>
	/// Door velocity in the door's own frame, sampled 0.5 s after activation; zero means the goo
	/// colliders were not shifted.
	/// </summary>
	Vector2 theDirection;
	/// <summary>
	/// Unit x direction in which the goo colliders were last moved.
	/// </summary>
	Vector3 side;
	bool lockTriggersOnActivation = true;

	public bool LockTriggersOnActivation
	{
		get{ return lockTriggersOnActivation;}
		set{ lockTriggersOnActivation = value;}
	}

	// Use this for initialization
	void Start () {
		// A movable gear starts unplaced until GearPlaced is received, so until then StopWorking
		// eases it to a notch rather than freezing it.
		if (targetGearMovable) {
			gearPlaced = false;
		}
		
		if (triggerList == null) {
			triggerList = new ArrayList ();	
		}
		hinge = targetGear.GetComponent<HingeJoint2D> ();
		sigil = targetGear.GetComponent<CogSigilScript> ();
		if (targetGearMovable) {
			startingAngle = targetGear.transform.rotation;
		}
		gearMotorspeed = targetGear.GetComponent<HingeJoint2D>().motor.motorSpeed;
		// The door is fully frozen after 0.2 s; until then it keeps whatever constraints it
		// started with.
		StartCoroutine ("StartFreeze");
		gearBody = targetGear.GetComponent<Rigidbody2D> ();
		gearBody.freezeRotation = true;
		doorBody = targetDoor.GetComponent<Rigidbody2D> ();
		if (targetDoor) {
			doorDustPsys = targetDoor.transform.Find("Dust").GetComponent<ParticleSystem>();
		}
		transform.Find ("DoorLimit1").GetComponent<GearDoorLimitScript> ().SetTargetDoorObject (targetDoor);
		transform.Find ("DoorLimit2").GetComponent<GearDoorLimitScript> ().SetTargetDoorObject (targetDoor);
		gooColliders = targetDoor.transform.Find ("GooColliders").gameObject;
	}
	
	IEnumerator StartFreeze()
	{
		yield return new WaitForSeconds(0.2f);
		doorBody.constraints = RigidbodyConstraints2D.FreezeAll;
	}

	void RegisterTrigger(GameObject newTrigger)
	{
		// Created by whichever of Start or RegisterTrigger runs first, so registration works in
		// either order.
		if (triggerList == null) {
			triggerList = new ArrayList ();	
		}
		triggerList.Add (newTrigger);
	}

	void Activate()
	{
		triggerCount++;
		// With a limit of 2, the first call only counts and the second starts the machine; each
		// further call at or above the limit starts the collider shift and StartWorking again.
		if (triggerCount >= triggerLimit) {
			StartCoroutine("TranslateGooCollider");
			StartWorking ();
		}
	}

	void Deactivate()
	{
		triggerCount--;
		// ToggleSide reverses side, and side/2 equals the ten side/20 steps made in
		// TranslateGooCollider, so the colliders move back by the same half unit.
		if (triggerCount == 0) {
			if(theDirection != Vector2.zero)
			{
				ToggleSide();
				gooColliders.transform.Translate(side/2);
			}
			GearEffectsOff();
			StopWorking();
		}
	}

	void GearEffectsOn()
	{
		sigil.SendMessage("SigilOn");
	}

	void GearEffectsOff()
	{
		sigil.SendMessage("SigilOff");
	}

	void LockTriggers()
	{
		if (!lockTriggersOnActivation) 
		{
			return;
		}
		// Each registered trigger is sent Lock; the sigil is then lit only while at least one
		// activation is still held.
		for (int i = 0; i < triggerList.Count; i++) {
			tempObject = (GameObject)triggerList[i];
			tempObject.SendMessage("Lock");
		}
		if (triggerCount > 0) {
			GearEffectsOn();			
		}
	}

	void UnlockTriggers()
	{
		if (!lockTriggersOnActivation) 
		{
			return;
		}
		for (int i = 0; i < triggerList.Count; i++) {
			tempObject = (GameObject)triggerList[i];
			tempObject.SendMessage("Unlock");
		}
	}

	public void DoorLimitHit(int senderID)
	{
		// Each end of travel acts once until the other end reports. The field starts at 0, so a
		// first report from ID 0 is ignored.
		if (senderID == lastLimitHitSenderID) {
			return;
		}
		lastLimitHitSenderID = senderID;
		// Flipping before stopping leaves the motor set to drive the door back the other way on
		// the next StartWorking.
		FlipMotors ();
		MotorsOff ();
		UnlockTriggers ();
		if (targetDoor && doorDustPsys) {
			doorDustPsys.Stop();
		}
		if (triggerCount == 0) {
			GearEffectsOff ();
		}
	}

	/// <summary>
	/// True by default; Start clears it for a movable gear and GearPlaced sets it again.
	/// </summary>
	bool gearPlaced = true;

	public void GearPlaced()
	{
		gearPlaced = true;
	}

	void MotorsOff()
	{
		hinge.useMotor = false;
		if (triggerCount == 0) {
			GearEffectsOff();
		}
		sigil.StopGearSound ();
		// Freezing the gear's rotation and every door axis holds both in place once the motor
		// stops.
		gearBody.freezeRotation = true;
		doorBody.constraints = RigidbodyConstraints2D.FreezeAll;
	}

	void MotorsOn()
	{
		hinge.useMotor = true;
		if (triggerCount > 0) {
			GearEffectsOn();
		}		
		sigil.PlayGearSound ();
		gearBody.freezeRotation = false;
		// Only rotation stays frozen, so the motor-driven door can translate.
		doorBody.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	void FlipMotors()
	{
		// JointMotor2D is a struct, so a copy is changed and assigned back; setting
		// hinge.motor.motorSpeed directly would not compile.
		JointMotor2D motor = hinge.motor;
		motor.motorSpeed = -(motor.motorSpeed);
		hinge.motor = motor;
	}

	void StartWorking()
	{
		if (gearPlaced) {
			MotorsOn ();
			LockTriggers();
			if (targetDoor && doorDustPsys) {
				doorDustPsys.Play();
			}
		} else {
			// For an unplaced gear, the collider comes back on; any running ComeToStop is halted
			// with rotation unfrozen, so the gear turns freely again.
			targetGear.GetComponent<Collider2D>().enabled = true;
			if(comingToStop)
			{
				StopCoroutine("ComeToStop");
				targetGear.GetComponent<Collider2D>().enabled = true;
				targetGear.GetComponent<Rigidbody2D>().freezeRotation = false;
			}
			MotorsOn ();
		}
	}

	void StopWorking()
	{
		if (gearPlaced) {
			MotorsOff ();
		} else {
			// An unplaced gear is eased onto a 30-degree notch by ComeToStop instead of stopping
			// where it is.
			StartCoroutine("ComeToStop");
		}
	}

	IEnumerator ComeToStop()
	{
		comingToStop = true;
		MotorsOff ();
		targetGear.GetComponent<Rigidbody2D>().freezeRotation = true;
		// The target is the notch GetBestAngle picks for the gear's current z rotation.
		Quaternion targetRot = Quaternion.Euler(0, 0, GetBestAngle (targetGear.transform.rotation.eulerAngles.z));
		float t = 0;
		while (true) {
			// Turns at most 1 degree per physics step; once within 1 degree it leaves the loop,
			// snaps exactly and disables the collider.
			targetGear.transform.rotation = Quaternion.RotateTowards(targetGear.transform.rotation, targetRot, 1);
			if(Quaternion.Angle(targetGear.transform.rotation, targetRot) < 1)
			{
				break;
			}
			yield return new WaitForFixedUpdate();
		}
		targetGear.transform.rotation = targetRot;
		targetGear.GetComponent<Collider2D>().enabled = false;
	}

	float GetBestAngle(float rot)
	{
		float[] angleArray = new float[12];
		float bestAngle = 9999;
		float bestAngleDistance = 9999;
		float startingAngleFloat = startingAngle.eulerAngles.z;
		// Twelve candidates, one every 30 degrees, measured from the gear's starting angle.
		for (int i = 0; i < angleArray.Length; i++) {
			// Both angles lie in 0 to 360, so this raw difference ranges from -360 to 360 before
			// wrapping.
			float distance = ((startingAngleFloat + i * 30) % 360) - rot;
			// Measured the short way round, so 350 is 10 from 0.
			distance = (distance + 540) % 360 - 180;
			if(Mathf.Abs(distance)<bestAngleDistance)
			{
				// Worked case: with start 0 and rot 350, i = 0 gives 10 and i = 11 gives -20, so 0
				// wins. The stored value is start plus (i*30)%360, not wrapped again, which
				// Quaternion.Euler accepts.
				bestAngle = (startingAngleFloat + i * 30 % 360);
				bestAngleDistance = Mathf.Abs(distance);
			}
		}
		//Make sure the angle leans in towards the right way!
		if (targetGear.GetComponent<HingeJoint2D> ().motor.motorSpeed > 0) {
			// A positive motor speed moves the result back one notch and a negative one forward
			// one notch; zero leaves it.
			bestAngle -= 30;
		}
		if (targetGear.GetComponent<HingeJoint2D> ().motor.motorSpeed < 0) {
			bestAngle += 30;
		}
		return bestAngle;
	}

	/// <summary>
	/// Starts the machine without changing triggerCount.
	/// </summary>
	public void OverrideActivation()
	{
		StartWorking ();
	}

	/// <summary>
	/// Stops the motors, dust and sigil without changing triggerCount.
	/// </summary>
	public void OverrideDoorStop()
	{
		MotorsOff ();
		doorDustPsys.Stop ();
		GearEffectsOff ();
	}

	void ChangeGearSpeed(float newSpeed)
	{
		JointMotor2D motor = hinge.motor;
		motor.motorSpeed = newSpeed;
		hinge.motor = motor;
	}

	void ToggleSide()
	{
		if (side == Vector3.right) {
			side = Vector3.left;		
		} else {
			side = Vector3.right;
		}
	}

	IEnumerator TranslateGooCollider()
	{
		yield return new WaitForSeconds(0.5f);
		// Multiplying the world velocity by the inverse door rotation gives it in the door's local
		// frame; only the sign of x decides the side.
		theDirection = Quaternion.Inverse(doorBody.transform.rotation) * (Vector3)doorBody.velocity;
		if(theDirection != Vector2.zero)
		{
			if(theDirection.x < 0)
			{
				side = Vector3.left;
			}
			else if(theDirection != Vector2.zero)
			{
				side = Vector3.right;
			}
			// Ten steps of side/20, 0.1 s apart, move the colliders half a unit over one second.
			for (int i = 0; i < 10; i++) 
			{
				yield return new WaitForSeconds(0.1f);
				gooColliders.transform.Translate(side/20);
			}
		}
	}

}
