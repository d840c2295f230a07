using UnityEngine;

public class MeenyStaticBehaviour : StateMachineBehaviour {
	public float idleFrequency;
	public float idleMinDeviation;
	public float idleMaxDeviation;
	
	float nextIdleTime;
	
	public float blinkFrequency;
	public float blinkMinDeviation;
	public float blinkMaxDeviation;
	
	float nextBlinkTime;

	void  SetNextBlinkTime (){
		nextBlinkTime = Time.time + blinkFrequency + Random.Range(blinkMinDeviation, blinkMaxDeviation);
	}
	
	void SetNextIdleTime () {
		// Next idle is due after idleFrequency plus a random offset; e.g. 10 + Range(-2, 3) gives
		// 8 to 13 seconds.
		nextIdleTime = Time.time + idleFrequency + Random.Range (idleMinDeviation, idleMaxDeviation);
	}
	
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SetNextIdleTime();
	}
	
	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Fires Idle at most once per interval, then schedules the next one.
		if (Time.time > nextIdleTime) {
			animator.SetTrigger ("Idle");
			SetNextIdleTime ();
		}
	}
}
