/*
 * Shows a machine's running state by swapping its on and off objects. SigilOn also plays looping
 * steam, and SigilOff clears looping so the steam ends after its current cycle rather than at
 * once. The gear loop sound plays only when both an AudioSource and a clip exist.
 */
using UnityEngine;

public class CogSigilScript : MonoBehaviour {
	public GameObject machineOn;
	public GameObject machineOff;
	public AudioClip gearLoop;
	ParticleSystem psys;
	AudioSource aud;

	// Use this for initialization
	void Start () 
	{
		aud = GetComponent<AudioSource> ();
		psys = transform.Find ("Steam").GetComponent<ParticleSystem> ();
	}

	void SigilActivation()
	{
		if (machineOn.activeInHierarchy) {
			machineOn.SetActive (false);
			machineOff.SetActive (true);
		} else {
			machineOn.SetActive (true);
			machineOff.SetActive (false);
		}
	}
	public void SigilOn()
	{
		machineOn.SetActive (true);
		machineOff.SetActive (false);
		psys.loop = true;
		psys.Play ();
	}

	public void SigilOff()
	{
		machineOn.SetActive (false);
		machineOff.SetActive (true);
		psys.loop = false;
	}

	public void PlayGearSound()
	{
		if (aud && gearLoop) {
			aud.clip = gearLoop;
			aud.Play();		
		}
	}

	public void StopGearSound()
	{
		aud.Stop ();
	}
}
