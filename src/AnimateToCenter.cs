/*
 * Moves this object toward the origin while squashing its x scale to zero. After StartBackwards
 * and a short wait, it returns to the position and scale saved by StartMovement and hides blocker
 * when done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimateToCenter : MonoBehaviour {
	private bool moving = false;
	private bool backwards = false;
	private Vector3 originaPos;
	private Vector3 originalScale;
	public GameObject blocker;
	
	public void StartMovement() {
		originaPos = transform.parent.position;
		originalScale = transform.localScale;
		moving = true;
		backwards = false;
	}
	
	public void StartBackwards() {
		StartCoroutine(StartBackwardsAfterWait());
	}
	
	private IEnumerator StartBackwardsAfterWait() {
		yield return new WaitForSeconds(0.35f);
		moving = true;
		backwards = true;
	}

	//BORING ANIMATION HERE:
	private void FixedUpdate() {
		if(moving) {
			var pos = Vector3.zero;
			var scale = Vector3.one;
			
			if(backwards == true) {
				// The target is the position recorded in StartMovement.
				pos = originaPos;
				scale = originalScale;
			}
			else {
				// The target is recomputed from the current position, so each step halves the
				// offset from the origin: an x of 4 becomes 4 + 0.25 × (-8) = 2.
				pos = -transform.position;
				scale = new Vector3(0f, transform.localScale.y, transform.localScale.z);
			}
			transform.position = Vector3.Lerp(transform.position, pos, 0.25f);
			
			transform.localScale = Vector3.Lerp(transform.localScale, scale, 0.2f);
			
			// Only the scale decides when the move ends; the position is then snapped to its
			// target.
			if(Vector3.Distance(transform.localScale, scale) < 0.2f) {
				transform.position = pos;
				transform.localScale = scale;
				moving = false;
				if(backwards)
					blocker.SetActive(false);
			}
		}
	}
}
