/*
 * After StartMovement, moves the object along movementVector until it passes distance, then resets
 * and deactivates it.
 */
using UnityEngine;

public class MoveWithVectorScript : MonoBehaviour {
	private bool moving;
	private float distanceTravelled;
	
	public Vector3 movementVector = Vector3.zero;
	public float distance = 10.0f;
	
	public void StartMovement()
	{
		moving = true;
	}
	
	private void Update ()
	{
		// Checked before moving, so the last step can overshoot distance by up to one frame's
		// movement.
		if (distanceTravelled > distance)
		{
			moving = false;
			distanceTravelled = 0;
			gameObject.SetActive(false);
		}
	
		if (moving && movementVector != Vector3.zero)
		{
			//Can use unscaled delta time because players hit is not time dependent
			Vector3 vectorDistance = movementVector * Time.unscaledDeltaTime;
			
			distanceTravelled += vectorDistance.magnitude;
			
			gameObject.transform.position += vectorDistance;
		}
	}
}
