/*
 * Drives a boss hand on a SliderJoint2D. While readyToPunch is set, Update starts a Punch
 * coroutine every frame, and each one waits offsetTime, then sets the slider motor to punchSpeed,
 * or to rewindSpeed at the upper limit. Activate stops punching and marks the hand idle. Once an
 * idle hand sits at its limit (upper for the left hand, lower for the right), a SpawnedObject
 * entering its trigger flags the boss as crashed.
 */
using UnityEngine;
using System.Collections;

public class PunchScript : MonoBehaviour {


	public float speed;
	public float moveSpeed;
	public GameObject Hand; // Sorry for capital H ;D
	public GameObject button;
	public bool leftHand = true;
	public bool readyToPunch;
	public bool toCrash;
	public float offsetTime;
	public float rewindSpeed;
	public float punchSpeed;
	public bool idle;
	public GameObject bossBody;
	public GameObject crashpoint;
	public GameObject Checker;
	public GameObject idlePoint;

	void Update () {

		if (leftHand && idle && Hand.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.UpperLimit) {
			toCrash = true;
		}
		if (!leftHand && idle && Hand.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.LowerLimit) {
			toCrash = true;
		}
		
		if (readyToPunch) {
			StartCoroutine("Punch");
		}


	}

	public void PunchToCrash() {
		readyToPunch = false;
		button.SetActive(false);
		// Moves at most 10 units per second toward crashpoint, so it has to be called every frame
		// to get there.
		transform.position =  Vector3.MoveTowards(transform.position, crashpoint.transform.position, 10 * Time.deltaTime);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag == "SpawnedObject" && toCrash == true) {
			Checker.GetComponent<CastleBossScript>().crashed = true;
		}
	}


	IEnumerator Punch () {


		yield return new WaitForSeconds(offsetTime);

		// A stopped motor gets punchSpeed first; the limit checks below can still override it in
		// the same step.
		if (Hand.GetComponent<SliderJoint2D>().motor.motorSpeed == 0) {
			// JointMotor2D is a struct, so the copy is changed and then assigned back to the
			// joint.
			JointMotor2D motor = Hand.GetComponent<SliderJoint2D>().motor;
			motor.motorSpeed = this.punchSpeed;
			Hand.GetComponent<SliderJoint2D>().motor = motor;
		}
		if (Hand.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.UpperLimit) { //Hand has stopped going up
			JointMotor2D motor = Hand.GetComponent<SliderJoint2D>().motor;
			motor.motorSpeed = this.rewindSpeed;
			Hand.GetComponent<SliderJoint2D>().motor = motor;
		}
		if (Hand.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.LowerLimit) {
			JointMotor2D motor = Hand.GetComponent<SliderJoint2D>().motor;
			motor.motorSpeed = this.punchSpeed;
			Hand.GetComponent<SliderJoint2D>().motor = motor;
		}

		yield return new WaitForSeconds(offsetTime);



	}



	public void Activate () {
		readyToPunch = false;
		idle = true;
	}

	public void Deactivate () {
		readyToPunch = true;
	}
}
