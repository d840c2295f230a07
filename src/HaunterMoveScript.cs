/*
 * Drives a Rigidbody2D toward one of targetPoints each physics step, and jumps to another waypoint
 * a random number of slots further round the array once within waypointThreshold. Contact with a
 * trigger tagged Finish plays a sound, adds speedupAmount to the push, raises the Level object's
 * audio pitch, costs one hit point and hides that trigger's parent. At zero hit points the object
 * sends itself Activate and deactivates.
 */
using UnityEngine;

public class HaunterMoveScript : MonoBehaviour {

	public float forceMultiplier = 1.0F;

	private GameObject targetPoint;
	private int currentTargetArrayIndex;
	public bool lookAtTarget = true;
	public GameObject[] targetPoints;
	private Vector2 dir;
	public float waypointThreshold = 2.0F;

	public GameObject Level;
	public ParticleSystem emitter;

	public int hitPoints = 4;
	public int speedupAmount = 2;

	public int rangeMin = 3;
	public int rangeMax = 6;

	void Start () {
		// The first waypoint is slot 10, so targetPoints needs at least 11 entries.
		currentTargetArrayIndex = 10;
		targetPoint = targetPoints[currentTargetArrayIndex];

	}
	
	void Update () {
		
	}

	void FixedUpdate () {
		dir = new Vector2 (targetPoint.transform.position.x - transform.position.x, targetPoint.transform.position.y - transform.position.y);
	
		if (dir.magnitude > waypointThreshold) {
			GetComponent<Rigidbody2D> ().AddForce (dir.normalized * forceMultiplier);
		} else {
			ChangeTarget();
		}

		if (lookAtTarget) {
			Vector3 lookpos = new Vector3 (targetPoint.transform.position.x, targetPoint.transform.position.y, targetPoint.transform.position.z);
			transform.LookAt (lookpos, -Vector3.back); 
		}
	}

	void ChangeTarget () {
		// Random.Range on ints excludes the maximum, so the step is 3 to 5 by default. For
		// example, index 10 plus a step of 4 with 12 points wraps to 2.
		currentTargetArrayIndex = ((currentTargetArrayIndex + Random.Range(rangeMin, rangeMax)) % targetPoints.Length);
		targetPoint = targetPoints[currentTargetArrayIndex];
	}

	void MoveTargetPoint () {
		switch (Random.Range (1, 4)) {
		case 1:
			targetPoint.transform.position = new Vector3 (-targetPoint.transform.position.x, targetPoint.transform.position.y, targetPoint.transform.position.z);
			break;
		case 2:
			targetPoint.transform.position = new Vector3 (targetPoint.transform.position.x, -targetPoint.transform.position.y, targetPoint.transform.position.z);
			break;
		case 3:
			targetPoint.transform.position = new Vector3 (-targetPoint.transform.position.x, -targetPoint.transform.position.y, targetPoint.transform.position.z);
			break;
		}

	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Finish") {
			
			if (GetComponent<AudioSource> ()) {
				GetComponent<AudioSource> ().Play ();
			}

			forceMultiplier += speedupAmount;

			// With speedupAmount 2, each hit raises pitch by 0.1 and the force from 1 to 3, then
			// to 5.
			Level.GetComponent<AudioSource> ().pitch += (float)speedupAmount / 20;

			hitPoints--;

			other.gameObject.transform.parent.gameObject.SetActive (false);
		}

		if (hitPoints <= 0) {
			SendMessage ("Activate");
			gameObject.SetActive (false);
		}
	}
}
