/*
 * Uses two box colliders with swapped roles. Vanish enables the first and disables the second, and
 * Unvanish does the reverse. Listed objects that enter the active trigger are sent "Vanish" or
 * "Unvanish", matching whichever method ran last.
 */
using UnityEngine;
using System.Collections;


public class VanishingScript : MonoBehaviour {
	BoxCollider2D[] colliders;
	public GameObject[] objectsToVanish;
    ArrayList objectsToVanishList;
    bool vanishOnEnter = true;

	void Start () {
		if (colliders == null) {
			colliders = GetComponents<BoxCollider2D>();
		}
        objectsToVanishList = new ArrayList(objectsToVanish);
    }


    void OnTriggerEnter2D (Collider2D other) {
        if (!objectsToVanishList.Contains(other.gameObject)) return;

        if (vanishOnEnter) {	
			other.SendMessage("Vanish", null, SendMessageOptions.DontRequireReceiver);
		}
		else {
			other.SendMessage("Unvanish", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void Vanish() {
		// This covers a call before Start has run. Index 1 requires at least two BoxCollider2D on
		// this object.
		if (colliders == null) {
			colliders = GetComponents<BoxCollider2D>();
		}
		
		vanishOnEnter = true;
		
		colliders[1].enabled = false;
		colliders[0].enabled = true;
	}
	
	public void Unvanish() {
		vanishOnEnter = false;
		
		colliders[1].enabled = true;
		colliders[0].enabled = false;
	}
}
