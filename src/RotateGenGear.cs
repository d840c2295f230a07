/*
 * Spins the object about z at rotateSpeed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateGenGear : MonoBehaviour 
{

	public float rotateSpeed;

    void Update()
    {
        transform.Rotate(0, 0, rotateSpeed * Time.deltaTime);
    }
	
}
