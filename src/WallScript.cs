using UnityEngine;

public class WallScript : MonoBehaviour {
	
	public Joint2D[] joints;
	
	// Use this for initialization
	void Start () {
		// Collects every Joint2D on this object, including spring joints.
		joints = GetComponents<Joint2D>();
	}
}
