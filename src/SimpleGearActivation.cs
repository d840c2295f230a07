using UnityEngine;

public class SimpleGearActivation : MonoBehaviour {
	
	//x Simple script for plays that should simply enable the hinge joint when the gears are on. Used for bridges

	HingeJoint2D hinge;
	CogSigilScript sigilScript;
	
	AudioSource aud;
	
	void Start () {
		aud = GetComponent<AudioSource>();
		hinge = GetComponent<HingeJoint2D>();
		sigilScript = GetComponent<CogSigilScript>();
	}
	
	void Activate() {
	
		// Needs a CogSigilScript on the same object. Deactivate is empty, so the motor stays on
		// once started.
		hinge.useMotor=true;
		sigilScript.SigilOn();
		if(aud) {
			aud.Play();
		}
	}
	
	void Deactivate() {
		
	}
}
