using UnityEngine;
//This is used by the revolver deathtrap. It is called via SendMessage remotely.

//This is a state machine implementation of the revolver. it has four states: are we turning, are we in pendulum mode (if relevant),
//what is our current position (clockwise vs counter clockwise in pendulum mode), and how many machines are activated. If no one is
//activated, or when we stop turning, turn "off" all of the machines (only matters if any of them are machines). Movement activation
//and orders are handled by references in the inspector.

public class RevolverScript : MonoBehaviour {

    public GameObject machineOn;
    public GameObject machineOff;

    public float stepAngle = 90f;
    public float threshold = 5f;
    public bool isPendulum = true;
    public float turnSpeed = 30f;

    private bool isTurning = false;
    private float targetAngle = 0;
    private HingeJoint2D axis;
    private int pendulumState = 0;
    private int activationCount = 0;

	// Use this for initialization
	void Start () 
    {
        axis = GetComponent<HingeJoint2D>();
        
        JointMotor2D motor = axis.motor;
        motor.motorSpeed = turnSpeed;
        axis.motor = motor;
    }
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    /// <summary>
    /// Lets the hinge motor drive the rotation until it comes within threshold degrees of the
    /// target, then snaps to the target and freezes the body as kinematic.
    /// </summary>
    void FixedUpdate()
    {
        if (isTurning)
        {
            // Compares raw euler angles, so a target of 0 against a reading of 359 gives a
            // difference of 359 and does not count as arrived.
            if (Mathf.Abs(transform.rotation.eulerAngles.z - targetAngle) < threshold)
            {
                transform.rotation = Quaternion.Euler(0, 0, targetAngle);
                GetComponent<Rigidbody2D>().isKinematic = true;
                isTurning = false;

                if (activationCount == 0)
                {
                    MachineOff();
                }
            }
            else
            {
                GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
    }

    /// <summary>
    /// Every call counts as an activation and switches the machine on, even when the turn itself is
    /// refused.
    /// </summary>
    void TurnCCW()
    {
        activationCount++;
        MachineOn();

        if(isTurning)
        {
            return;
        }
        
        // In pendulum mode, turning counter-clockwise is only allowed from state 1, so turns
        // alternate with TurnCW.
        if(isPendulum && pendulumState == 0)
        {
            return;
        }

        if (isPendulum && pendulumState == 1)
        {
            pendulumState = 0;
        }

        isTurning = true;
        // Steps the target forward by stepAngle, wrapping at 360: with a step of 90, a target of
        // 270 becomes 0.
        targetAngle = (stepAngle + targetAngle) % 360;

        JointMotor2D motor = axis.motor;
        if(motor.motorSpeed > 0)
        {
            // Forces the motor speed negative for this direction.
            motor.motorSpeed = -axis.motor.motorSpeed;
        }
        axis.motor = motor;
    }

    void TurnCW()
    {
        activationCount++;
        MachineOn();

        if (isTurning)
        {
            return;
        }

        if (isPendulum && pendulumState == 1)
        {
            return;
        }

        if (isPendulum && pendulumState == 0)
        {
            pendulumState = 1;
        }

        isTurning = true;
        // Steps back by stepAngle: a target of 0 with a step of 90 gives 270, and 90 gives 0.
        targetAngle = (360 - (stepAngle - targetAngle)) % 360;

        JointMotor2D motor = axis.motor;
        if (motor.motorSpeed < 0)
        {
            motor.motorSpeed = -axis.motor.motorSpeed;
        }
        axis.motor = motor;
    }

    void Deactivate()
    {
        // Every activation should be paired with one Deactivate. While a turn is running,
        // switching off is left to FixedUpdate once the turn finishes.
        activationCount--;
        if(activationCount == 0 && !isTurning)
        {
            MachineOff();
        }
    }

    void MachineOn()
    {
        machineOn.SetActive(true);
        machineOff.SetActive(false);
    }

    void MachineOff()
    {
        machineOn.SetActive(false);
        machineOff.SetActive(true);
    }
}
