using UnityEngine;
using UnityEngine.UI;

public class MassSearchScript : MonoBehaviour {
	
	AudioSource[] auds;
	
	// Use this for initialization
	void Start () {
		// Sources created after Start are never checked; Music is excluded by name.
		auds = FindObjectsOfType <AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		foreach (AudioSource a in auds) {
			if (a && a.isPlaying && a.gameObject.name != "Music") {
				Debug.Log (a.gameObject.name);
			}
		}
	}
}
