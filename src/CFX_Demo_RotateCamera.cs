/*
 * Orbits the object around rotationCenter about world up while the shared static rotating flag is
 * true.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {
	
	public Transform rotationCenter;
	public float speed = 30.0f;
	
	public static bool rotating = true;
	
	void Update() {
		if( rotating)
			transform.RotateAround(rotationCenter.position, Vector3.up, speed*Time.deltaTime);
	}
}
