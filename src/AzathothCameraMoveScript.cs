/*
 * Pushes this body toward targetPoint on each physics step with a force of constant size. Within
 * waypointThreshold it stops the body, makes it kinematic and clears isActive. Setting isActive
 * again turns physics back on.
 */
using UnityEngine;

public class AzathothCameraMoveScript : MonoBehaviour {
	public bool isActive = false;
	public GameObject targetPoint;
	
	private Vector2 dir;

	public float forceMultiplier = 1;
	
	public float waypointThreshold;
	
	void FixedUpdate () {
		if (isActive) {
			this.GetComponent<Rigidbody2D>().isKinematic = false;
		}
		dir = new Vector2(
			targetPoint.transform.position.x - this.transform.position.x,
			targetPoint.transform.position.y - this.transform.position.y);
		if (dir.magnitude > waypointThreshold) {
			// normalized keeps the push at forceMultiplier whatever the distance, and a kinematic
			// body ignores it until isActive clears isKinematic.
			this.GetComponent<Rigidbody2D>().AddForce(dir.normalized * forceMultiplier);
		} else {
			isActive = false;
			this.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
			this.GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}

	void Start() {

	}

	void Update() {

	}
}
