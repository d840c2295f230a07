using UnityEngine;

public class DisableDevMode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Clears the DevMode preference whenever the scene holding this starts.
		PlayerPrefs.SetInt ("DevMode", 0);
		PlayerPrefs.Save ();
	}
}
