/*
 * Runs a button puzzle in stages: activeTriggers random buttons are coloured green and the rest
 * red. Once every green one is pressed, that stage's fire lights and one more button is required.
 * After the stage with maxActiveTriggers buttons, EndGame lights fires[4], plays Shubby's sound,
 * stops its movement and activates goal.
 */
using UnityEngine;
using System.Collections;

public class ShubbyTriggerScript : MonoBehaviour {

	public GameObject[] triggers;
	public GameObject[] fires;
	private bool[] targetStateArray;
	private bool[] currentStateArray;
	public GameObject Shubby;
	public GameObject goal;
	public int activeTriggers = 1;

	private int maxActiveTriggers = 4;

	// Use this for initialization
	void Start () {
		targetStateArray = new bool[triggers.Length];
		currentStateArray = new bool[triggers.Length];
		for (int i = 0; i < triggers.Length; i++) {
			triggers [i].SendMessage ("SetIdentifier", i);
		}
		RandomizeActiveButtons ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RandomizeActiveButtons () {
		for (int i = 0; i < targetStateArray.Length; i++) {
			targetStateArray [i] = false;
		}
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList ();
		for (int i = 0; i < targetStateArray.Length; i++) {
			arrayList.Add (i);
		}
		// Draws without replacement, so the green buttons are distinct, and activeTriggers must
		// not exceed the number of triggers.
		for (int j = 0; j < activeTriggers; j++) {
			int index = Random.Range (0, arrayList.Count);
			targetStateArray [(int)arrayList [index]] = true;
			arrayList.RemoveAt (index);
		}

		for (int i = 0; i < targetStateArray.Length; i++) {
			if (targetStateArray [i]) {
				triggers [i].GetComponent<SpriteRenderer>().color = Color.green;
			} else {
				triggers [i].GetComponent<SpriteRenderer>().color = Color.red;
			}
		}

		// Checked at once, so buttons already held down can complete the new stage straight away.
		CheckMatch ();
	}

	void Activate (int id) {
		currentStateArray [id] = true;
		CheckMatch ();
	}

	void Deactivate (int id) {
		currentStateArray [id] = false;
		CheckMatch ();
	}

	void CheckMatch () {
		for (int i = 0; i < targetStateArray.Length; i++) {
			// Pressed buttons that are not green do not block a match.
			if (targetStateArray [i] && !currentStateArray [i]) {
				return;
			}
		}

		// Stage 1 lights fires[0] and stage 4 lights fires[3]; with fires[4] in EndGame, fires
		// needs five entries.
		fires [activeTriggers-1].SendMessage ("Activate");

		if (activeTriggers < maxActiveTriggers) {
			activeTriggers++;
			RandomizeActiveButtons ();

			if (GetComponent<AudioSource> ()) {
				GetComponent<AudioSource> ().Play ();
			}
		} else {
			EndGame ();
		}
	}

	void EndGame () {
		fires [4].SendMessage ("Activate");

		if (Shubby.GetComponent<AudioSource> ()) {
			Shubby.GetComponent<AudioSource> ().Play ();
		}

		Shubby.GetComponent<ShubbyMovementScript> ().enabled = false;

		goal.SendMessage ("Activate");
	}
}
