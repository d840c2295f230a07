using UnityEngine;

public class SimpleRotationScript : MonoBehaviour {
	
	/// <summary>
	/// Degrees per second about z, independent of frame rate. A negative value spins the other way.
	/// </summary>
	public float rotationSpeed = 50;
	
	// Update is called once per frame
	void Update () {
		
		
		//x Simple rotation
		transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
	}
}
