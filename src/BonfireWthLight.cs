/*
 * Adds a Light component that follows the bonfire's lit state. LightOn turns it on along with the
 * flame, igniter, impediment, audio and stun object. LightOff turns it off after the same teardown
 * and after the cooldown coroutine has started.
 */
using UnityEngine;


public class BonfireWthLight : FlameBonfireScript {
    public Light ownLight;

	// Update is called once per frame
	void Update () {
	
	}
	protected override void LightOn()
    {
        // shouldBeLit is set before the guards, so it changes even when lighting is refused.
		shouldBeLit = true;
		
		if (isLit) 
			return;
		if (!canBeLit)
			return;
		isLit = true;
		ownLight.enabled = true;
		
		flamePsys.Play ();
		
		igniterScript.EnableIgniter ();
		impedimentObject.SetActive (true);
		StopSmouldering ();
		
		if(aud){
			// During startup only the looping audio starts, without the one-shot lighting sound.
			if (!isStartup) {
				aud.PlayOneShot (lightingSound, 1.0f);
			}
			aud.Play ();
		}
		
		stunObject.SetActive (true);
    }

	protected override void LightOff() {
		shouldBeLit = false;
		if (!isLit) 
			return;
		isLit = false;
		flamePsys.Stop ();
		smokePsys.Play ();
		
		igniterScript.DisableIgniter ();
		
		impedimentObject.SetActive (false);
		
		if (smoulderTime > 0) {
			StartSmouldering ();
		}
		if(aud){
			aud.Stop ();
			aud.PlayOneShot (extinguishSound, 1.0f);
		}
		
		stunObject.SetActive (false);
		
		StartCoroutine (CooldownTimer ());
        ownLight.enabled = false;
	}
}
