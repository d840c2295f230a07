/*
 * Turns an object in fixed steps. Each rotate call moves the target angle by stepAngle, and Update
 * rotates the transform toward it around the z axis.
 */
using UnityEngine;

public class RevolvingDoorScript : MonoBehaviour {

    HingeJoint2D axis;
    bool isRotating;
    bool lastWasClockwise = false;
    bool rotationStarted;
    public float stepAngle = 90f;
    float curr;
    public float rotationSpeed = 1000;

    // Use this for initialization
    void Start () {

        axis = this.GetComponent<HingeJoint2D>();
	}
	
	// Update is called once per frame
	void Update () {

        if (rotationStarted)
        {
            // Lerp clamps its factor, and Time.time times 1000 exceeds 1 after a millisecond, so
            // the transform is set straight to the target every frame. For example, curr of 180
            // after two clockwise calls gives a z rotation of -180.
            transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(0, 0, -(curr)), Time.time * rotationSpeed);
        }

        if (isRotating)
        {
            if ((axis.limitState == JointLimitState2D.UpperLimit) || (axis.limitState == JointLimitState2D.UpperLimit))
            {
                isRotating = false;
            }
        }
	}

    void RotateClockwise() 
    {
        rotationStarted = true;
        curr += stepAngle;
    }

    void RotateCounterClockwise()
    {
        rotationStarted = true;
        curr -= stepAngle;
    }






}
