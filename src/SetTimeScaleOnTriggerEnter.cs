/*
 * Applies timeScale globally when a 2D collider tagged MenuButton enters this trigger.
 */
using UnityEngine;

public class SetTimeScaleOnTriggerEnter : MonoBehaviour {
	public float timeScale;
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "MenuButton") {
			Debug.Log("timeScale " + timeScale);
			Time.timeScale = timeScale;
		}
	}

}
