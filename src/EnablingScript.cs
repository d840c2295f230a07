/*
 * Turns target on, or off when disableOnActivation is set, once triggerCount reaches triggerLimit.
 */
using UnityEngine;

public class EnablingScript : MonoBehaviour {
	public GameObject target;
	public int triggerLimit = 1;
	int triggerCount;
	public bool disableOnActivation;
	/// <summary>
	/// Permanent by default, so Deactivate only lowers the count; otherwise falling below the limit
	/// reverses the change.
	/// </summary>
	public bool isPermanent = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Activate()
	{
		triggerCount++;
		if (triggerCount >= triggerLimit) {
			if (disableOnActivation) {
				target.SetActive (false);			
			} else {
				target.SetActive(true);
			}
		}
	}

	void Deactivate()
	{
		triggerCount--;
		if (triggerCount < triggerLimit && !isPermanent) {
			if (disableOnActivation) {
				target.SetActive (true);			
			} else {
				target.SetActive(false);
			}			
		}
	}
}
