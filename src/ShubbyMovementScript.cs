/*
 * Animates a creature through hinge motors: the central joint and each tentacle's TntPart1 joint
 * reverse motor direction on hitting a limit. Roll spins the central joint freely at rollSpeed for
 * rollTime seconds. After that, the roll ends once the body's z rotation is near zero, which
 * restores limits and the starting speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShubbyMovementScript : MonoBehaviour {

	private HingeJoint2D centralJoint;

	public GameObject[] tentacles;
	private GameObject[] tnts;
	private HingeJoint2D[] tentJoints;

	private float centerSpeed;

	private bool isRolling;
	public float rollSpeed = 1000.0F;
	private float rollTime = 1.0F;
	private bool canStopRoll;
	private HashSet<HingeJoint2D> atLimit = new HashSet<HingeJoint2D> ();

	void Start () {
		centralJoint = GetComponent<HingeJoint2D> ();
		centerSpeed = Mathf.Abs (centralJoint.motor.motorSpeed);
		tnts = new GameObject[tentacles.Length];
		for (int i = 0; i < tnts.Length; i++) {
			tnts [i] = tentacles [i].transform.Find ("TntPart1").gameObject;
		}

		tentJoints = new HingeJoint2D[tnts.Length];
		for (int i = 0; i < tnts.Length; i++) {
			tentJoints [i] = tnts [i].GetComponent<HingeJoint2D> ();
		}
	}
	
	void Update () {
		if (canStopRoll) {
			// eulerAngles.z lies in 0 to 360, so this passes only from 0 up to 5 degrees, not for
			// angles just below 360.
			if (Mathf.Abs (transform.rotation.eulerAngles.z) < 5F) {
				Unroll ();
			}
		}

		if (isRolling) {
			return;
		}
		CheckHinge (centralJoint);

		for (int i = 0; i < tnts.Length; i++) {
			CheckHinge (tentJoints [i]);
		}
	}

	void CheckHinge(HingeJoint2D hinge) {
		if (hinge.limitState == JointLimitState2D.LowerLimit || hinge.limitState == JointLimitState2D.UpperLimit) {
			// Reversed once per stay at a limit, however many frames pass before the hinge leaves it.
			if (atLimit.Add (hinge)) {
				SetMotorSpeed (hinge, -hinge.motor.motorSpeed);
			}
		} else {
			atLimit.Remove (hinge);
		}
	}

	private IEnumerator RollTimer () {
		canStopRoll = false;
		SetMotorSpeed (centralJoint, rollSpeed);
		isRolling = true;
		centralJoint.useLimits = false;
		yield return new WaitForSeconds (rollTime);
		canStopRoll = true;
	}

	void Roll () {
		StartCoroutine ("RollTimer");
	}

	void Unroll () {
		canStopRoll = false;
		isRolling = false;
		centralJoint.useLimits = true;
		// centerSpeed is the absolute starting speed, so the body resumes turning in the positive
		// direction whichever way it started.
		SetMotorSpeed (centralJoint, centerSpeed);
	}

	void SetMotorSpeed (HingeJoint2D hinge, float speed) {
		bool use = hinge.useMotor;
		// motor is a struct, so a copy is edited and assigned back; useMotor is saved first and
		// written back afterwards.
		var newMotor = hinge.motor;
		newMotor.motorSpeed = speed;
		hinge.motor = newMotor;
		hinge.useMotor = use;
	}
}
