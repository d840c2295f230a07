/*
 * Counts Activate and Deactivate messages. When the count reaches triggerLimit, the door leaves
 * its default state (it opens, or closes if open by default), and when the count drops below the
 * limit it returns. A one-use door stays in its operated state once operated. Goo touching it is
 * sent Halt and plays its animation.
 */
using UnityEngine;

public class TrapdoorScript : MonoBehaviour {

	public bool isOpenByDefault;
	public bool isOneUseOnly;
	bool isOpen;

	public int triggerLimit = 1;
	int triggerCount;
	int activationCount;

	// Use this for initialization
	void Start () {
		if (isOpenByDefault) {
			Open ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Activate () {
		triggerCount++;

		// For example, with triggerLimit 2 the first Activate does nothing, the second operates
		// the door, and one Deactivate then restores it.
		if (triggerCount >= triggerLimit) {
			StartOperation ();
		}
	}

	void Deactivate () {
		triggerCount--;
		if (triggerCount < triggerLimit) {
			StopOperation ();
		}
	}

	void StartOperation () {
		if (isOneUseOnly && activationCount > 0) {
			return;
		}

		if (!isOpenByDefault && !isOpen) {
			Open ();
		}
		if (isOpenByDefault && isOpen) {
			Close ();
		}

		activationCount++;
	}

	void StopOperation () {

		if (isOneUseOnly && activationCount > 0) {
			return;
		}

		if (!isOpenByDefault && isOpen) {
			Close ();
		}
		if (isOpenByDefault && !isOpen) {
			Open ();
		}
	}

	void Open () {
		GetComponent<Animation> ().Play ("trapdoor_open");
		isOpen = true;
	}

	void Close () {
		isOpen = false;
		GetComponent<Animation> ().Play ("trapdoor_close");
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Goo") {
			other.SendMessage ("Halt");
			other.GetComponent<Animation>().Play ();
		}
	}
}
