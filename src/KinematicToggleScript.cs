/*
 * Switches a target Rigidbody2D between kinematic and dynamic. When toggleOnActivation is false, a
 * collider named "SturdyGoo" entering or leaving this trigger does the switch, and Activate and
 * Deactivate do nothing. When it is true, only the Activate and Deactivate messages switch it, and
 * trigger events are ignored.
 */
using UnityEngine;

public class KinematicToggleScript : MonoBehaviour
{

	public GameObject target;
	public bool toggleOnActivation;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (toggleOnActivation) 
		{
			return;
		}

		// Matches on the object's name, not its tag.
		if (other.gameObject.name == "SturdyGoo") 
		{
			target.GetComponent<Rigidbody2D>().isKinematic = false;
		}

	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (toggleOnActivation) 
		{
			return;
		}

		if (other.gameObject.name == "SturdyGoo") 
		{
			target.GetComponent<Rigidbody2D>().isKinematic = true;
		}

	}

	void Activate ()
	{
		if (!toggleOnActivation) 
		{
			return;
		}

		target.GetComponent<Rigidbody2D>().isKinematic = false;
	}

	void Deactivate ()
	{
		if (!toggleOnActivation) 
		{
			return;
		}

		target.GetComponent<Rigidbody2D>().isKinematic = true;
	}
}
