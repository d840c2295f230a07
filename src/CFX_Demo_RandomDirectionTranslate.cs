/*
 * Moves the object every frame along a direction that is fixed once at start, with optional
 * downward drift from gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
		
	public bool gravity = false;

	public float speed = 30.0f;	
	private Vector3 dir;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	
	void Start() {
		dir = (new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f))).normalized;
		// Scale zeroes every component where axis is zero; with the default forward axis only the
		// random z part remains before baseDir is added.
		dir.Scale(axis);

		dir = dir + baseDir;
	}
	
	void Update() {

		// Translate defaults to local space, so dir is applied along the object's own axes.
		transform.Translate(dir*speed*Time.deltaTime);

		
		if (gravity)
			transform.Translate(Physics.gravity*Time.deltaTime);

	}
}
