/*
 * Drives a castle door in two separate ways. Activate and Deactivate count how many objects press
 * on it, and when triggerLimit is reached or lost they fire the Animator's Open or Close trigger
 * through StartOperation and StopOperation. OpenDoor and CloseDoor instead step a physics
 * mechanism through phases held in doorPhaseID, moving a stick hinge, a gear hinge and a door
 * slider with joint motors and toggling a steam object. Both paths share isOpen and the same sound
 * playback. The reverted flag swaps which joint limit ends each phase.
 */
using UnityEngine;

public class CastleDoorOpener : MonoBehaviour {

    /// <summary>
    /// Number of simultaneous activations needed before the door operates; with the default 1, a
    /// single Activate is enough.
    /// </summary>
    public int triggerLimit = 1;
    public Color offColor;
    public Color onColor;
    public GameObject[] indicators = new GameObject[4];
    public bool isOpenByDefault = false;
    public bool isOneUseOnly = false;

    private bool isOpen = false; //Is door currently open?
    private int triggerCount = 0; //Number of objects being interacted with
    /// <summary>
    /// Counts StartOperation calls that got past the one-use check; StopOperation never changes it.
    /// </summary>
    private int activationCount = 0; //For one-use-only

    public GameObject door;
    public AudioClip openSound;
    public AudioClip closeSound;
    public GameObject gear;
    public GameObject stick;
    public GameObject Steam;

    /// <summary>
    /// 0 drives the stick, 1 drives the gear and door together, 2 stops at the end; OpenDoor moves
    /// it upward and CloseDoor back down.
    /// </summary>
    public int doorPhaseID;
    /// <summary>
    /// These speeds are applied as given when opening and negated when closing, so their sign sets
    /// the opening direction.
    /// </summary>
    public float stickMotorSpeed;
    public float gearMotorSpeed;
    public float doorMotorSpeed;

    public Animator anim;

    public bool closing = false;
    public bool opening = false;

    /// <summary>
    /// When true, OpenDoor waits for the lower joint limits instead of the upper ones, and
    /// CloseDoor waits for the upper instead of the lower.
    /// </summary>
    public bool reverted = false;

	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Nothing clamps triggerCount. With triggerLimit 2, the first Activate only raises the count
    /// to 1, and the second reaches 2 and calls StartOperation. Every further Activate at or above
    /// the limit calls StartOperation again, which changes no door state while the door is already
    /// operated.
    /// </summary>
    void Activate() 
    {
        triggerCount++;
        if (triggerCount >= triggerLimit)
        {
            StartOperation();
        }
    }

    /// <summary>
    /// Extra Deactivate calls take triggerCount below zero, and every call that leaves it under the
    /// limit calls StopOperation again.
    /// </summary>
    void Deactivate()
    {
        triggerCount--;
        if (triggerCount < triggerLimit)
        {
            StopOperation();
        }
    }

    /// <summary>
    /// Moves the door away from its default state: a normally closed door opens and a normally open
    /// one closes. isOpen starts false and only Open and OpenDoor set it true, so a door marked
    /// open by default closes here only after it has been opened. activationCount rises even when
    /// neither branch runs.
    /// </summary>
    private void StartOperation() 
    {
        // Once any activation has counted, a one-use door ignores all later start and stop
        // requests and keeps whatever state it reached.
        if (isOneUseOnly && activationCount > 0)
        {
            return;
        }
        if (!isOpenByDefault && !isOpen)
        {
            opening = true;
            closing = false;
            Open();
        }
        if (isOpenByDefault && isOpen) 
        {
            opening = false;
            closing = true;
            Close();
        }
        activationCount++;
    }

    /// <summary>
    /// Returns the door to its default state when the trigger count drops under the limit; this
    /// does not count as an activation.
    /// </summary>
    private void StopOperation() 
    {
        if (isOneUseOnly && activationCount > 0)
        {
            return;
        }
        if (!isOpenByDefault && isOpen)
        {
            opening = false;
            closing = true;
            Close();
        }

        if (isOpenByDefault && !isOpen) 
        {
            opening = true;
            closing = false;
            Open();
        }
    }

    /// <summary>
    /// Only fires the Animator trigger, plays the sound if both a clip and an AudioSource exist,
    /// and records the state; the physics parts are untouched here.
    /// </summary>
    private void Open() 
    {
        anim.SetTrigger("Open");
        if (openSound && GetComponent<AudioSource>())
            PlaySound(openSound);
        isOpen = true;
    }

    private void Close() 
    {
        anim.SetTrigger("Close");
        if (closeSound && GetComponent<AudioSource>())
            PlaySound(closeSound);
        isOpen = false;
    }

    /// <summary>
    /// Advances the opening mechanism by one check per call. The phase blocks run in order, so a
    /// phase that reaches its joint limit falls straight into the next block in the same call,
    /// while a phase still short of its limit waits for a later call. The open sound plays and
    /// isOpen becomes true on every call, whatever phase was reached.
    /// </summary>
    void OpenDoor()
    {
        if (reverted == false)
        {
            if (doorPhaseID == 0)
            {
                // Making the gear dynamic lets joints and forces move it from this phase on.
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                stick.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor1 = stick.GetComponent<HingeJoint2D>().motor;
                motor1.motorSpeed = stickMotorSpeed;
                stick.GetComponent<HingeJoint2D>().motor = motor1;
                // Phase 0 ends only when the stick's hinge reports its upper limit.
                if (stick.GetComponent<HingeJoint2D>().limitState == JointLimitState2D.UpperLimit)
                    doorPhaseID = 1;

            }

            if (doorPhaseID == 1)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                gear.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor2 = gear.GetComponent<HingeJoint2D>().motor;
                motor2.motorSpeed = gearMotorSpeed;
                gear.GetComponent<HingeJoint2D>().motor = motor2;
                Steam.SetActive(true);

                // The door slides on its own motor together with the gear; phase 1 ends once the
                // slider reports its upper limit.
                door.GetComponent<SliderJoint2D>().useMotor = true;
                JointMotor2D motor3 = door.GetComponent<SliderJoint2D>().motor;
                motor3.motorSpeed = doorMotorSpeed;
                door.GetComponent<SliderJoint2D>().motor = motor3;
                if (door.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.UpperLimit)
                    doorPhaseID = 2;
            }

            if (doorPhaseID == 2)
            {
                // At the end both motors stop and the gear becomes kinematic again, so physics no
                // longer moves it.
                Steam.SetActive(false);
                gear.GetComponent<HingeJoint2D>().useMotor = false;
                door.GetComponent<SliderJoint2D>().useMotor = false;
                gear.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }

        // Same three phases, with the lower joint limits as the end conditions.
        if (reverted == true)
        {
            if (doorPhaseID == 0)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                stick.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor1 = stick.GetComponent<HingeJoint2D>().motor;
                motor1.motorSpeed = stickMotorSpeed;
                stick.GetComponent<HingeJoint2D>().motor = motor1;
                if (stick.GetComponent<HingeJoint2D>().limitState == JointLimitState2D.LowerLimit)
                    doorPhaseID = 1;

            }

            if (doorPhaseID == 1)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                gear.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor2 = gear.GetComponent<HingeJoint2D>().motor;
                motor2.motorSpeed = gearMotorSpeed;
                gear.GetComponent<HingeJoint2D>().motor = motor2;
                Steam.SetActive(true);

                door.GetComponent<SliderJoint2D>().useMotor = true;
                JointMotor2D motor3 = door.GetComponent<SliderJoint2D>().motor;
                motor3.motorSpeed = doorMotorSpeed;
                door.GetComponent<SliderJoint2D>().motor = motor3;
                if (door.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.LowerLimit)
                    doorPhaseID = 2;
            }

            if (doorPhaseID == 2)
            {
                                Steam.SetActive(false);
                gear.GetComponent<HingeJoint2D>().useMotor = false;
                door.GetComponent<SliderJoint2D>().useMotor = false;
                gear.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }


        if (openSound && GetComponent<AudioSource>())
            PlaySound(openSound);
        isOpen = true;
    }

    /// <summary>
    /// Runs the opening phases backwards, 2 to 1 to 0, with every motor speed negated. Like
    /// OpenDoor, it needs repeated calls to get past a phase whose limit is not yet reached, and it
    /// plays the close sound and clears isOpen on every call.
    /// </summary>
    void CloseDoor()
    {

        if (!reverted)
        {
            if (doorPhaseID == 2)
            {
                // Leaving phase 2 re-enables the gear motor and steam, and dropping straight to
                // phase 1 lets the block below set the reversed speeds in this same call.
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                Steam.SetActive(true);
                gear.GetComponent<HingeJoint2D>().useMotor = true;
                doorPhaseID = 1;

            }

            if (doorPhaseID == 1)
            {
                JointMotor2D motor2 = gear.GetComponent<HingeJoint2D>().motor;
                motor2.motorSpeed = -gearMotorSpeed;
                gear.GetComponent<HingeJoint2D>().motor = motor2;

                door.GetComponent<SliderJoint2D>().useMotor = true;
                JointMotor2D motor3 = door.GetComponent<SliderJoint2D>().motor;
                motor3.motorSpeed = -doorMotorSpeed;
                door.GetComponent<SliderJoint2D>().motor = motor3;
                // The door must reach the slider's lower limit before the stick is driven back.
                if (door.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.LowerLimit)
                    doorPhaseID = 0;
            }

            // This block also runs when CloseDoor is called while the mechanism never left phase
            // 0, driving the stick back toward its lower limit.
            if (doorPhaseID == 0)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = true;
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                gear.GetComponent<HingeJoint2D>().useMotor = false;
                Steam.SetActive(false);
                doorPhaseID = 0;
                stick.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor1 = stick.GetComponent<HingeJoint2D>().motor;
                motor1.motorSpeed = -stickMotorSpeed;
                stick.GetComponent<HingeJoint2D>().motor = motor1;
                // The gear stays dynamic until the stick reaches its lower limit, then becomes
                // kinematic again.
                if (stick.GetComponent<HingeJoint2D>().limitState == JointLimitState2D.LowerLimit)

                    gear.GetComponent<Rigidbody2D>().isKinematic = true;
                
            }
        }

        
        // Mirror of the block above, ending on the upper limits of the slider and the stick.
        if (reverted)
        {
            if (doorPhaseID == 2)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                Steam.SetActive(true);
                gear.GetComponent<HingeJoint2D>().useMotor = true;
                doorPhaseID = 1;

            }

            if (doorPhaseID == 1)
            {
                JointMotor2D motor2 = gear.GetComponent<HingeJoint2D>().motor;
                motor2.motorSpeed = -gearMotorSpeed;
                gear.GetComponent<HingeJoint2D>().motor = motor2;

                door.GetComponent<SliderJoint2D>().useMotor = true;
                JointMotor2D motor3 = door.GetComponent<SliderJoint2D>().motor;
                motor3.motorSpeed = -doorMotorSpeed;
                door.GetComponent<SliderJoint2D>().motor = motor3;
                if (door.GetComponent<SliderJoint2D>().limitState == JointLimitState2D.UpperLimit)
                    doorPhaseID = 0;
            }

            if (doorPhaseID == 0)
            {
                gear.GetComponent<Rigidbody2D>().isKinematic = true;
                gear.GetComponent<Rigidbody2D>().isKinematic = false;
                gear.GetComponent<HingeJoint2D>().useMotor = false;
                Steam.SetActive(false);
                doorPhaseID = 0;
                stick.GetComponent<HingeJoint2D>().useMotor = true;
                JointMotor2D motor1 = stick.GetComponent<HingeJoint2D>().motor;
                motor1.motorSpeed = -stickMotorSpeed;
                stick.GetComponent<HingeJoint2D>().motor = motor1;
                if (stick.GetComponent<HingeJoint2D>().limitState == JointLimitState2D.UpperLimit)

                    gear.GetComponent<Rigidbody2D>().isKinematic = true;

            }
        }
        
        if (closeSound && GetComponent<AudioSource>())
            PlaySound(closeSound);
        isOpen = false;
    }

    /// <summary>
    /// Replaces the source's clip and restarts it, so an open sound that is still playing is cut
    /// off by a close sound.
    /// </summary>
    void PlaySound(AudioClip clip) 
    { 
        if (GetComponent<AudioSource>() && clip) 
        {
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().Play();
        }
    }
}
