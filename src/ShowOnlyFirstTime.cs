/*
 * Deactivates its own object as soon as Start runs.
 */
using UnityEngine;

public class ShowOnlyFirstTime : MonoBehaviour
{
	void Start() {
		gameObject.SetActive (false);
	}
}
