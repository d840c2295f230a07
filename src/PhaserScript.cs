/*
 * Each Unlocked message advances to the next entry of phases and sends it to every target as
 * SetInterval. phases[0] is never sent, and after the last entry further messages change nothing.
 */
using UnityEngine;

public class PhaserScript : MonoBehaviour {

	public GameObject[] targets;
	public float[] phases;
	int currentPhase;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Unlocked () {
		NextPhase ();
	}

	void NextPhase () {
		if (currentPhase >= phases.Length-1) {
			return;
		}

		currentPhase++;

		foreach (GameObject target in targets) {
			target.SendMessage ("SetInterval", phases [currentPhase]);
		}
	}
}
