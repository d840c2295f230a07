/*
 * Makes an object now and then cling to where it stands. On every second physics step it may save
 * its position as a stick point. While a point is held, the body is pushed back toward it and two
 * springs stiffen whenever the parent drifts more than one unit away. The point is dropped once
 * the object is over 1.5 units from it.
 */
using UnityEngine;

public class StickyWallScript : MonoBehaviour {
	
	public Vector3 localStickPoint;
	public Vector3 globalStickPoint = Vector3.zero;
	private Collision2D lastCollision;
	private Rigidbody2D lastRigidbody;
	public float dotProduct;
	private SpringJoint2D	innerSpringJoint;
	private SpringJoint2D	outerSpringJoint;
	private float			innerSpringJointFrequency;
	private float			outerSpringJointFrequency;

	public float stickyness = 400f;	
	
	private Vector3    returnVector;
	private Vector2	   vel;
	
	private int counter;

	public void Start() {
		// Needs at least two SpringJoint2D components; their order decides which one is inner and
		// which is outer.
		innerSpringJoint = GetComponents<SpringJoint2D>()[0];
		outerSpringJoint = GetComponents<SpringJoint2D>()[1];
		
		innerSpringJointFrequency = innerSpringJoint.frequency;
		outerSpringJointFrequency = outerSpringJoint.frequency;
	}

	public Vector3 ToVector3(Vector2 v2, Vector3 v3) {
		returnVector.x = v2.x;
		returnVector.y = v2.y;
		returnVector.z = v3.z;
		return returnVector;
	}

	private void FixedUpdate() {
		counter++;
		if(counter % 2 == 0) {
			localStickPoint = Vector3.zero;
				
			//FIND NEW STICKYPOINT
			if(globalStickPoint == Vector3.zero && Random.value > 0.95f) {
				globalStickPoint.x = transform.position.x;
				globalStickPoint.y = transform.position.y;
				globalStickPoint.z = transform.position.z;
			}
			
			if(globalStickPoint != Vector3.zero) {
				
				localStickPoint = globalStickPoint - transform.position + transform.localPosition;
				globalStickPoint.z = transform.position.z;
				
				
				if(Vector2.Distance(transform.parent.position, globalStickPoint) > 1f) {
					if(counter % 4 == 0 ) {
						// With a 0.02 second step and a stickyness of 400, the force is 0.02 × 400
						// × 1.5 = 12 times the offset.
						Vector2 f = Time.fixedDeltaTime * stickyness * (globalStickPoint - transform.position);
						GetComponent<Rigidbody2D>().AddForce(f * 1.5f);
					}
					outerSpringJoint.frequency = 10f;
					innerSpringJoint.frequency = 2.5f;
				}
				else {
					outerSpringJoint.frequency = outerSpringJointFrequency;
					innerSpringJoint.frequency = innerSpringJointFrequency;
				}
			
				if(globalStickPoint != Vector3.zero && localStickPoint != Vector3.zero && Vector2.Distance(globalStickPoint, transform.position) > 1.5f) {
					globalStickPoint = Vector3.zero;
					localStickPoint = Vector3.zero;	
					
					outerSpringJoint.frequency = outerSpringJointFrequency;
					innerSpringJoint.frequency = innerSpringJointFrequency;	
				}
			}
		}
	}
}
