using UnityEngine;

/// <summary>
/// Start has no body, so this component has no effect at runtime.
/// </summary>
public class AuthenticateToSocial : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
}
