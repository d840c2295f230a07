/*
 * Stops the assigned gear's sigil, sound and hinge motor, and sends Activate to the assigned steam
 * object; either slot can be left empty.
 */
using UnityEngine;

public class C21PumpRelayScript : MonoBehaviour {
	public GameObject steamToDeactivate;
	public GameObject gearToStop;

    public void StopGear() {
		if (gearToStop) {
			gearToStop.SendMessage("SigilOff");
			gearToStop.SendMessage("StopGearSound");
			gearToStop.GetComponent<HingeJoint2D>().useMotor = false;
		}

		if (steamToDeactivate) {
			steamToDeactivate.SendMessage("Activate");
		}
	}
}
