/*
 * Pulls every Rigidbody2D whose collider is inside this trigger toward a point fixed at Start,
 * either targetPointObject's position or this object's own. The trigger callbacks keep the set of
 * bodies, and a coroutine applies the forces again and again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GravitywellScript : MonoBehaviour {
	
	public GameObject targetPointObject;
	public float forceMultiplier = 1f;
	public bool normalizedForce = true;
	private Vector2 targetPoint;
	
	Dictionary <int, Rigidbody2D> bodyDic;
	Vector2 dir;
	
	// Use this for initialization
	void Start () {
		dir = Vector2.zero;
		bodyDic = new Dictionary<int, Rigidbody2D>();
		StartCoroutine("UpdateLoop");
		
		targetPoint = new Vector2();
		
		if(targetPointObject) {
			targetPoint.Set(targetPointObject.transform.position.x, targetPointObject.transform.position.y);
		}
		else {
			targetPoint.Set(transform.position.x, transform.position.y);
		}
	}
	
	//Loop to update forces
	private IEnumerator UpdateLoop() {
		while(true) {
			if(bodyDic.Count > 0) {
				foreach(KeyValuePair <int, Rigidbody2D> b in bodyDic) {
					// The force is the raw offset times forceMultiplier, so it grows linearly with
					// distance.
					dir.Set(targetPoint.x - b.Value.transform.position.x, targetPoint.y - b.Value.transform.position.y);
					b.Value.AddForce(dir * forceMultiplier);
				}
			}
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		// Keys are collider IDs, so a body with two colliders inside the trigger is stored twice
		// and pulled twice.
		if(!bodyDic.ContainsKey(other.GetInstanceID())) {
			bodyDic.Add(other.GetInstanceID(), other.GetComponentInParent<Rigidbody2D>());
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if(bodyDic.ContainsKey(other.GetInstanceID())) {
			bodyDic.Remove(other.GetInstanceID());
		}
	}
}
