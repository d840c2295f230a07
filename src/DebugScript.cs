using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Both methods are empty; the component changes nothing at runtime.
/// </summary>
public class DebugScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
