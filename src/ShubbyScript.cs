/*
 * Counts down ChildDestroyed messages from six. On the last one it activates bodyFlame and plays
 * its sound, and three seconds later it hides itself and loads scene 0.
 */
using UnityEngine;
using System.Collections;

public class ShubbyScript : MonoBehaviour {

	int childrenCount = 6;
	public GameObject bodyFlame;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator DieDeadEnough () {
		bodyFlame.SendMessage ("Activate");

		if (GetComponent<AudioSource> ()) {
			GetComponent<AudioSource> ().Play ();
		}

		yield return new WaitForSeconds (3.0F);

		gameObject.SetActive (false);
		Application.LoadLevel (0);
	}

	void ChildDestroyed () {
		childrenCount--;
		Debug.Log ("children left" + childrenCount);
		if (childrenCount <= 0) {
			StartCoroutine (DieDeadEnough ());
		}
	}
}
