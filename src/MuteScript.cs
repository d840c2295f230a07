using UnityEngine;

public class MuteScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Reached by name through SendMessage, as PullSwitchScript sends it. Does nothing without an
	/// AudioSource.
	/// </summary>
	void Activate()
	{
		if(GetComponent<AudioSource>())
			GetComponent<AudioSource>().mute = false;
	}
	void Deactivate()
	{
		if(GetComponent<AudioSource>())
			GetComponent<AudioSource>().mute = true;
	}

}
