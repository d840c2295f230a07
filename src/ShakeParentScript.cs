using UnityEngine;
using System.Collections;

public class ShakeParentScript : MonoBehaviour {

	public bool useLocalPosition;
	
	public bool refreshPosition = true;
	Vector3 parentPosition = Vector3.zero;
	Vector3 shakePosition;
	
	public void ShakeParent(float force){
		StartCoroutine(ShakeObject(force, transform.parent));
	}

	public void Shake(float force){
		StartCoroutine(ShakeObject(force, transform));
	}

	private IEnumerator ShakeObject(float force, Transform obj){
		// A zero vector counts as "no rest position yet"; otherwise the cached one is reused
		// unless refreshPosition is set and the object is not where a running shake put it.
		if(parentPosition == Vector3.zero || refreshPosition && (useLocalPosition ? obj.localPosition : obj.position) != shakePosition){
			if(useLocalPosition)
				parentPosition = obj.localPosition;
			else
				parentPosition = obj.position;
		}
		while(Mathf.Abs(force) > 0.1f){
			shakePosition = new Vector3(parentPosition.x + force * (UnityEngine.Random.value - 0.5f), parentPosition.y + force * (UnityEngine.Random.value - 0.5f), parentPosition.z);
			if(useLocalPosition)
				obj.localPosition = shakePosition;
			else
				obj.position = shakePosition;
			// Sign flips and size decays by 0.75 each 20 ms step: force 1 runs 9 steps, about 180
			// ms.
			force = -force * 0.75f;
			yield return new WaitForSeconds(0.020f);
		}
		// Always returns the object to its rest position.
		if(useLocalPosition)
			obj.localPosition = parentPosition;
		else
			obj.position = parentPosition;
	}
}
