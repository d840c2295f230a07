/*
 * Moves a pupil toward a target. Each physics step pushes the Pupil child's body along the
 * eye-to-target direction, normalized and scaled by forceMultiplier; its DistanceJoint2D distance
 * is set to pupilMoveRange. With trackArea set, a Goo entering becomes the target, and the target
 * clears itself on leaving.
 */
using UnityEngine;

public class EyeScript : MonoBehaviour {
	GameObject pupil;
	public GameObject target;
	Vector2 dir;
	public bool trackArea;
	public float forceMultiplier = 1;
	public float pupilMoveRange = 1;
	// Use this for initialization
	void Start () {

		pupil = transform.Find ("Pupil").gameObject;
		this.pupil.GetComponent<DistanceJoint2D> ().distance = pupilMoveRange;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate()
	{
		if (target == null) {
			return;		
		}
		// Direction runs from the eye's centre, not the pupil, so it does not change as the pupil
		// moves.
		dir = new Vector2 ((target.transform.position.x - transform.position.x),
		                   (target.transform.position.y - transform.position.y));
		this.pupil.GetComponent<Rigidbody2D> ().AddForce (dir.normalized * forceMultiplier);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (trackArea && other.tag == "Goo") {
			target = other.gameObject; 
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject == target) {
			target = null;	
		}
	}
}
