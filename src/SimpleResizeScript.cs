/*
 * Pulses the object's scale between its starting size and targetScale times that size, in a
 * coroutine that Start launches only when loop is set.
 */
using UnityEngine;
using System.Collections;

public class SimpleResizeScript : MonoBehaviour 
{
	//x Simple script for testing purposes

	public float targetScale;
	Vector3 targetScaleVector;
	Vector3 originalScaleVector;
	public bool loop = true;
	public float loopDuration = 1;
	public float refreshRate = 10;
	
	void Start()
	{
		originalScaleVector = transform.localScale;
		// For example, a start scale of (1,1,1) with targetScale 2 gives a target of (2,2,2).
		targetScaleVector = transform.localScale * targetScale;
		
		if(loop)
		{
			StartCoroutine("Loop");
		}
	}
	
	IEnumerator Loop() {
		while(true) {
			
			//x Resize up
			float i=0;
			float delta = 1/refreshRate;
			while(i<loopDuration/2) {
				
				Debug.Log(i);
				
				// Lerp uses i itself as t. With loopDuration 1 and refreshRate 10, i steps 0, 0.1
				// … 0.4, waiting 0.1 s between steps.
				transform.localScale = Vector3.Lerp(originalScaleVector, targetScaleVector, i);
				i += delta;
				yield return new WaitForSeconds(delta);
			}
			
			//x Resize down
			i=0;
			while(i<loopDuration/2) {
				
				Debug.Log(i);
				
				transform.localScale = Vector3.Lerp(targetScaleVector, originalScaleVector, i);
				i += delta;
				yield return new WaitForSeconds(delta);
			}
		}
	}
}
