using UnityEngine;

// Extinguisher fire script is to be attached to the base object of any interface.
public class FlameInterfaceScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
