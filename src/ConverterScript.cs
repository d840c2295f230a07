/*
 * Forwards Activate and Deactivate to target as messages named by activationTo and deactivationTo;
 * a null, empty or whitespace-only name makes that call do nothing.
 */
using UnityEngine;

public class ConverterScript : MonoBehaviour {

	public GameObject target;
	public string activationTo;
	public string deactivationTo;

	// Use this for initialization
	void Start () {
	
	}

	void Activate()
	{
		if (activationTo == null || activationTo.Trim () == string.Empty)
			return;
		target.SendMessage(activationTo);
	}

	void Deactivate()
	{
		if (deactivationTo == null || deactivationTo.Trim () == string.Empty)
			return;
		target.SendMessage(deactivationTo);
	}
}
