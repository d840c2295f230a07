/*
 * Moves a door that is clamped to a gear by running the door's slider motor and the gear's hinge
 * motor together. Activate opens and Deactivate closes by driving both at fixed speeds with
 * opposite signs, and Limit stops them.
 */
using UnityEngine;

public class GearDoorScript : MonoBehaviour {

    GameObject door;
    GameObject gear;

    public float operationalSpeed = 60f;
    public float gearToDoorSpeedRatio = 1.25f;
    float gearSpeed;
    float doorSpeed;

    SliderJoint2D doorSlider;
    HingeJoint2D gearHinge;

	// Use this for initialization
	void Start () 
    {
        door = this.transform.Find("Door").gameObject; //Door isn't hinged to pivot in this implementation, instead clamped to gear.
        gear = this.transform.Find("Gear").gameObject;

        doorSlider = door.GetComponent<SliderJoint2D>();
        gearHinge = gear.GetComponent<HingeJoint2D>();

        // With the defaults 60 and 1.25, the door motor runs at 60 and the gear at 75.
        doorSpeed = 1 * operationalSpeed;
        gearSpeed = gearToDoorSpeedRatio * operationalSpeed;
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void Limit() 
    {
        Debug.Log("Door at end.");
        Stop();     
    }

    void Open() 
    {
        SetSpeed(gearSpeed, doorSpeed);
    }

    void Close() 
    {
        SetSpeed(-gearSpeed, -doorSpeed);
    }

    void Stop() 
    {
        SetSpeed(0,0);
    }

    /// <summary>
    /// Builds fresh motors on each call, so any motor settings already on the joints are replaced
    /// and torque is set to 10000. The motors stay enabled even at speed zero, so Stop holds both
    /// joints still up to that torque rather than letting them coast.
    /// </summary>
    void SetSpeed(float gearSpd, float doorSpd) 
    {
        JointMotor2D doorJointMotor2D = new JointMotor2D();
        JointMotor2D gearJointMotor2D = new JointMotor2D();
        doorJointMotor2D.maxMotorTorque = 10000;
        doorJointMotor2D.motorSpeed = doorSpd;
        gearJointMotor2D.maxMotorTorque = 10000;
        gearJointMotor2D.motorSpeed = gearSpd;
        doorSlider.motor = doorJointMotor2D;
        gearHinge.motor = gearJointMotor2D;
        doorSlider.useMotor = true;
        gearHinge.useMotor = true;
    }

    void Activate() 
    {
        Open();
    }

    void Deactivate() 
    {
        Close();
    }
}
