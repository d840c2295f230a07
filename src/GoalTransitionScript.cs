using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

//activates the next part when enough of the goo are on the goal
public class GoalTransitionScript : MonoBehaviour {
	/// <summary>
	/// Counts distinct goo colliders currently inside the trigger; kept in step with the colliders
	/// list, so the two must change together.
	/// </summary>
	private int colliderCount = 0;
	//a list that contains the colliders that have activated
	//the script.. 
	private ArrayList colliders = new ArrayList();
	/// <summary>
	/// Latches once the limit is reached; after that, enter and exit events are ignored so the
	/// sequence runs only once.
	/// </summary>
	private bool hasBeenTriggered = false;
	public int triggerLimit = 1;

	//the following object is a target that represents a location on the 
	//screen that the goo ernes towards
	private GameObject target;
	private GameObject goalGlow;
	private GameObject goalSparkles;
	public Collider2D endCollider;
	public Transform nextPart;
	//revealed part of the level list contains objects needed to be activated
	//to reveal the level once complete
	public Transform thisPart;
	//to keep track of when all 4 goo are on the target so we'll unfreeze them and release our stuff
	private int goosTransitioned = 0;
	//list of doors
	public GameObject[] doors = new GameObject[1];
	private GameObject musicPlayer;
	public GameObject objectsToActivateWhenTriggered;
	public float delayGooReactivationBy;
	/// <summary>
	/// Holds exactly four goo; the Wait coroutine waits for four confirmations, so this size and
	/// that count must match.
	/// </summary>
	private GameObject[] Goos = new GameObject[4];
	private bool forest = true;

	// Use this for initialization
	void Start () {
		//setting the array containing the main goo, they're stored like this
		//to also make it easier to feed them to toher scripts
		Goos[0] = GameObject.Find ("BouncyGoo").gameObject;
		// Find returns null for a missing or inactive object, so each of these four must exist and
		// be active when Start runs.
		Goos[1] = GameObject.Find ("GooeyGoo").gameObject;
		Goos[2] = GameObject.Find ("StickyGoo").gameObject;
		Goos[3] = GameObject.Find ("SturdyGoo").gameObject;

		musicPlayer = GameObject.Find("Music");
		//since 90% of the levels have this script in common it was way easier to decide to look for whatever object
		//named here and apply it
		goalGlow = transform.Find("GoalGlow").gameObject;
		goalSparkles = transform.Find("GlowSparkles").gameObject;

		// Start needs an EndCollider child; without one, the trigger sequence and Wait fail when
		// they use it.
		endCollider = transform.Find("EndCollider").GetComponent<Collider2D>();

		//have to do this because some scripts don't have a target as this one is used in a variety of levels only some of which have a goo target object
		if(transform.Find("Target")) {
			target = transform.Find("Target").gameObject;
		}
	}

	/// <summary>
	/// Entry point of the goal sequence: it counts unique goo and, once triggerLimit is reached,
	/// freezes them and starts the camera pan and walk-in.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {
		//make sure it only activated once
		if(hasBeenTriggered) {
			return;
		}
		//collider needs to be a goo
		if (other.tag == "Goo" && other.name != "FifthGoo") {
			//if it's a goo, add to a colliders count and a collider list so that the collider that activates the script can be stored to make sure the same goo don't accidentally
			//add to the count. Only unique goo are counted
			if(!colliders.Contains(other)) {
				// Counting only colliders not yet in the list stops a goo that leaves and
				// re-enters, or has several colliders on the same object, from counting twice for
				// the same collider.
				colliderCount+=1;
				colliders.Add(other);
			}
			//once enough goo are on the target (triggerLimit), activate the next part of the level and then carry out other commands
			if(colliderCount >= triggerLimit) {
				//call a object/objects's method 
				if(objectsToActivateWhenTriggered) objectsToActivateWhenTriggered.SendMessage("Activate");
				// The flag is set before the rest of the sequence, so the early return in both
				// trigger handlers keeps the sequence from restarting on later contacts.
				hasBeenTriggered = true;
				nextPart.gameObject.SetActive (true);
				//freeze all the goo by disabling touch so the player can't guide them
				//during the movement
				foreach (GameObject goo in Goos) {
					GooReactionScript g = goo.GetComponent<GooReactionScript>();
					g.DisableTouch();
				}
				//if there is a target, grey it out to show it is disabled
				if(target != null) {
					// forest is never changed from true, so the end collider is always hidden here
					// until Wait turns it back on.
					if(forest) endCollider.gameObject.SetActive(false);
					goalSparkles.SetActive (false);
					goalGlow.SetActive (false);

					if(nextPart != null) {
						// The pan and Wait run side by side; Wait does not wait for the pan to
						// finish.
						StartCoroutine(MoveCamera());
						StartCoroutine ("Wait");
					}
				}
			}
		}
	}

	//freeze all goo in place
	private void FreezeGoos() {
		foreach (GameObject goo in Goos) {
			goo.SendMessage("DisableTouch");
		}
	}

	//unfreeze all goo
	private void UnFreezeGoos() {
		foreach (GameObject goo in Goos) {
			goo.SendMessage("EnableTouch");
		}	
	}

	/// <summary>
	/// Only matters before the goal triggers; afterwards, goo leaving the goal no longer lowers the
	/// count.
	/// </summary>
	void OnTriggerExit2D (Collider2D other) {

		if(hasBeenTriggered) {
			return;
		}
		//collider needs to be a goo to demonstrate that a goo has moved off of the goal and out of the collider
		if (other.tag == "Goo") {
			//remove the collider from the collider list if it's there and reduce the count 
			//remove the collider from the colliders array as well
			if(colliders.Contains(other)) {
				colliderCount-=1;
				colliders.Remove(other);
			}			
		}
	}

	private void CloseDoors() {
		foreach(GameObject d in doors) {
			d.SendMessage("Activate");
		}
	}

	private IEnumerator MoveCamera() {
		Transform cameraTransfrom = Camera.main.transform;

		// Both points are flattened to z = -100 so the distance check covers only x and y.
		Vector3 nextPos = new Vector3(nextPart.position.x, nextPart.position.y, -100);
		Vector3 cameraPos = new Vector3(cameraTransfrom.position.x, cameraTransfrom.position.y, -100);
		while (Vector3.Distance(cameraPos, nextPos) > 0.1f) {
			nextPos = new Vector3(nextPart.position.x, nextPart.position.y, -100);
			cameraPos = new Vector3(cameraTransfrom.position.x, cameraTransfrom.position.y, -100);

			// Each step covers 10% of the remaining gap. For example, a gap of 10 units becomes 9,
			// then 8.1, and so on, until it is under 0.1.
			cameraTransfrom.position = Vector3.Lerp(cameraPos, nextPos, 0.1f);
			yield return new WaitForSeconds (0.01f);
		}
	} 

	//wait until the goo has transitioned into the level and then unfreeze them
    private IEnumerator Wait() { 

		// A delay of zero sends the goo at once. Any other value first waits that many seconds
		// with the end collider as a trigger.
		if(delayGooReactivationBy == 0) {	
			foreach (GameObject g in Goos) {
				MoveToScript m = g.GetComponent<MoveToScript>();
				// The goo confirm arrival by sending TransitionConfirmation back to this object;
				// target must exist, and only the target branch starts this coroutine.
				m.MoveToConfirm(target.transform.position, this.gameObject);
			}

			Transform cameraTransfrom = Camera.main.transform;

			FadeInMeeneyMusic();

			// Polls every half second; if any goo never confirms, this loop never ends and the
			// doors stay open.
			while (goosTransitioned < 4) {
				yield return new WaitForSeconds (0.5f);
			}

			// Snaps the camera into place in case the lerp has not yet settled.
			cameraTransfrom.position = new Vector3(nextPart.position.x, nextPart.position.y, -100);
			endCollider.gameObject.SetActive(true);
			//let the level know the goo are on the target and activate the next part and close the doors from stopping the player going forward 
			CloseDoors();
		//unfreeze the goo and allow the player to mind there
		UnFreezeGoos();
		thisPart.gameObject.SetActive (false);
		}
		//after the set delay send the goo on and unfreeze them
		else {
			FadeInMeeneyMusic();
			endCollider.gameObject.SetActive(true);
			yield return new WaitForSeconds (delayGooReactivationBy);
			endCollider.isTrigger = true;
			foreach (GameObject g in Goos) {
				MoveToScript m = g.GetComponent<MoveToScript>();
				m.MoveToConfirm(target.transform.position, this.gameObject);
			}

			//add wait for fireman level
			while (goosTransitioned < 4) {
				yield return new WaitForSeconds (0.5f);
			}
			endCollider.isTrigger = false;
			endCollider.gameObject.SetActive(true);
			//let the level know the goo are on the target and activate the next part and close the doors from stopping the player going forward 
			CloseDoors();
			//unfreeze the goo and allow the player to mind there
			UnFreezeGoos();
			thisPart.gameObject.SetActive (false);

		}
	}

	//each time a goo is done it'll send the message to this function
	//after all four goo have transitioned we release it
	private void TransitionConfirmation() {
		// Each goo's arrival adds one; Wait proceeds once this reaches 4.
		goosTransitioned+=1;
	}

	private void FadeInMeeneyMusic() {
		musicPlayer.SendMessage("FadeInMeeneyMusic");
	}
}
