/*
 * Tracks objects named IgnitionPoint that enter this trigger without sharing its parent. While the
 * igniter is enabled, it sends their parents EnteredFire or LeftFire with this component's
 * instance ID.
 */
using UnityEngine;
using System.Collections;

public class IgniterScript2 : MonoBehaviour {
	
	private bool isActive = false;
	private System.Collections.ArrayList objectList;

	private string matchingString = "IgnitionPoint";

	// Use this for initialization
	void Start () {
		// EnableIgniter can run before Start, so each creates the list only if it is still null.
		if (objectList == null) {
			objectList = new System.Collections.ArrayList();
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		// The parent comparison ignores an ignition point under the same parent as this igniter.
		if (other.name == matchingString && other.transform.parent != transform.parent) {
			if (!objectList.Contains(other.gameObject)) {
				objectList.Add(other.gameObject);
				if (isActive) {
					other.transform.parent.SendMessage("EnteredFire", GetInstanceID());
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.name == matchingString && other.transform.parent != transform.parent) {
			if (objectList.Contains(other.gameObject)) {
				objectList.Remove(other.gameObject);
				if (isActive) {
					other.transform.parent.SendMessage("LeftFire", GetInstanceID());
				}
			}
		}
	}

	public void EnableIgniter() {
		isActive = true;
		if (objectList == null) {
			objectList = new System.Collections.ArrayList();
		}
		// Enabling replays EnteredFire for objects already inside, so they react without
		// re-entering. Disabling sends LeftFire to the same list.
		foreach (GameObject obj in objectList) {
			obj.transform.parent.SendMessage("EnteredFire", GetInstanceID(), SendMessageOptions.DontRequireReceiver);
		}
	}

	public void DisableIgniter() {
		isActive = false;
		foreach (GameObject obj in objectList) {
			obj.transform.parent.SendMessage("LeftFire", GetInstanceID(), SendMessageOptions.DontRequireReceiver);
		}
	}
}
