/*
 * Forwards Growl calls to the MeenyScript on the parent object, which is looked up once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeenyRelayScript : MonoBehaviour {
	
	MeenyScript meenyScript;
	
	// Use this for initialization
	void Start () {
		meenyScript = transform.parent.GetComponent <MeenyScript>();
	}
	
	public void Growl () {
		meenyScript.Growl ();
	}
}
