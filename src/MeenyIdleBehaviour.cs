/*
 * On entering the state machine, sets the Animator's IdleIndex to a random 0, 1 or 2.
 */
using UnityEngine;

public class MeenyIdleBehaviour : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}
	
	override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
		animator.SetInteger("IdleIndex", Random.Range(0,3));
	}
}
