/*
 * A pressure plate for a DoorScript: once triggerLimit Goo colliders are inside, it opens the
 * door, or closes it if isClosingTrigger is set. It reverses that when the count drops below the
 * limit. isActivated keeps each change to one call.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {
	public GameObject door;
	DoorScript doorscript;
	int colliderCount;

	public int triggerLimit = 1;
	public bool isOneUseOnly;
	public bool isClosingTrigger;
	bool isActivated;

	// Use this for initialization
	void Start () {
		doorscript = (DoorScript)door.GetComponent (typeof(DoorScript));	
	}

	// Update is called once per frame
	void Update () {

	}

		void OnTriggerEnter2D(Collider2D other) {	
			// A one-use trigger ignores all enters and exits after activating, so the door keeps
			// its new state.
			if (isActivated && isOneUseOnly) {
				return;
			}
			if (other.tag == "Goo") {
				colliderCount++;
			}
			if (colliderCount >= triggerLimit && !isClosingTrigger && !isActivated) {
				isActivated = true;
				doorscript.Open ();
			} 

			if (colliderCount >= triggerLimit && isClosingTrigger && !isActivated) {
				isActivated = true;
				doorscript.Close ();
			}
		}

		void OnTriggerExit2D(Collider2D other) {
			if (isActivated && isOneUseOnly) {
				return;
			}
			if (other.tag == "Goo") {
				colliderCount--;
			}
			if (colliderCount < triggerLimit && !isClosingTrigger && isActivated) {	
				isActivated = false;
				doorscript.Close ();
			}

			if (colliderCount < triggerLimit && isClosingTrigger && isActivated) {		
				isActivated = false;
				doorscript.Open ();
			}

		}

		void CloseTheDoor () {
			// A solid collider and visible sprite make the door closed; OpenTheDoor does the
			// reverse.
			door.GetComponent<Collider2D> ().isTrigger = false;
			door.GetComponent<SpriteRenderer> ().enabled = true;
		
		}

		void OpenTheDoor () {
			door.GetComponent<Collider2D> ().isTrigger = true;
			door.GetComponent<SpriteRenderer> ().enabled = false;
		}


}
