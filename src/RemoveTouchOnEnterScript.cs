/*
 * Sends Nudge, with this object's up direction, to any Goo-tagged collider that enters.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveTouchOnEnterScript : MonoBehaviour {
	
	void OnTriggerEnter2D (Collider2D other) {
		if(other.tag == "Goo"){
			other.SendMessage ("Nudge", transform.up);
		}
	}
}
