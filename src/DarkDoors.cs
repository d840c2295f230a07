/*
 * Works like the base door, except that Deactivate also switches off the glow object whenever the
 * count drops to zero.
 */
using UnityEngine;

public class DarkDoors : CastleDoorScript2 {

	public GameObject glow;

	public override void Deactivate() {
		
		activationCount--;
		if(activationCount == 0) {
			
			ToPhaseZero ();
			glow.SetActive (false);
		}
		
		if ((activationCount > 0) && (activationCount < triggerLimit)) {
			
			ToPhaseTwo();
		}
		
		if(activationCount == triggerLimit) {
			
			ToPhaseFour();
		}
		
	}
	
}
