using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both callbacks are empty; the component has no effect.
/// </summary>
public class MixerSetScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
