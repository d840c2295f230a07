/*
 * Drives a castle door through five phases: 0 machine at rest; 1 stick moving, with the gear
 * connecting or disconnecting; 2 gear connected and door closed; 3 door moving; 4 door open.
 * Activate and Deactivate keep a count and map it to a target phase. The ToPhase methods start the
 * next motor move, and Update polls the joint limits to see when a move has finished. At that
 * point SetPhase records the new phase, and Arbitrate keeps stepping toward the target. Phases 1
 * and 3 are in-between states, so a new target only takes effect once the current move has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CastleDoorScript2 : MonoBehaviour {

    public int triggerLimit = 1;

    protected int activationCount = 0;

    /// <summary>
    /// The phase reached so far; targetPhase is where Activate and Deactivate want the door to end
    /// up.
    /// </summary>
    protected int phase; // 0 .. 4
    protected int targetPhase;


    protected GameObject gearObject;
    protected GameObject stickObject;
    protected GameObject doorObject;
    protected GameObject activeGlowObject;
    protected GameObject steamObject;
    protected SliderJoint2D doorSlider;
    protected SliderJoint2D stickSlider;
    protected HingeJoint2D gearHinge;
    protected bool doorToClose = false;
    protected bool doorToOpen = false;
    protected bool gearToConnect = false;
    protected bool gearToRest = false;

    /// <summary>
    /// JointMotor2D is a struct, so each assignment to a joint copies the current values; reusing
    /// it later does not change joints already set.
    /// </summary>
    protected JointMotor2D tmpMotor;
    protected ParticleSystem pSys;

    public float doorSpeed = 50;
    public float stickSpeed = 50;
    public float gearSpeed = 10;

    public AudioClip machineStartupSound;
    public AudioClip machineShutdownSound;
    public AudioClip gearSound;

    protected AudioSource[] audios;

    protected bool gearIsActive = false;
    protected bool machineIsActive = false;

    protected Rigidbody2D doorBody;

    protected AudioSource aud;

    private GameObject gooColliders;

    private Vector3 side;

    void Start () {
		
		stickObject = transform.Find("Stick").gameObject;
		gearObject = stickObject.transform.Find("Gear").gameObject;
		doorObject = transform.Find("Door").gameObject;
        steamObject = transform.Find("Steam").gameObject;
        activeGlowObject = transform.Find("Machine").transform.Find("ActiveGlow").gameObject;

		doorSlider = doorObject.GetComponent<SliderJoint2D>();
		stickSlider = stickObject.GetComponent<SliderJoint2D>();
		gearHinge = gearObject.GetComponent<HingeJoint2D>();
        pSys = steamObject.GetComponent<ParticleSystem>();
	
		tmpMotor = new JointMotor2D();
		
        pSys.enableEmission = false;

        audios = GetComponents<AudioSource>();
        // A spatialBlend of 0 makes the sources play in 2D. Index 0 plays machine startup and
        // shutdown sounds and index 1 the gear loop, so at least two AudioSources are required.
        for (int i = 0; i < audios.Length; i++)
            audios[i].spatialBlend = 0;

        doorBody = doorObject.GetComponent<Rigidbody2D>();

		
	}

   

   

    /// <summary>
    /// Moves gooColliders by side/20 ten times, 0.1 s apart, for a total of side/2 over about one
    /// second.
    /// </summary>
    IEnumerator TranslateGooCollider(Vector3 side)
    {
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.1f);
            gooColliders.transform.Translate(side / 20);
        }
    }
	
	void Update () {
        MeasurePositions();
    }
	
	protected void MeasurePositions() {
		
		if(doorToOpen) {
			
			// The door has reached its upper limit. A kinematic body is no longer moved by
			// physics, so the door stays where it stopped.
			if(doorSlider.limitState == JointLimitState2D.UpperLimit) {
                doorBody.isKinematic = true;
				StopGear();
				doorToOpen = false;
                SetPhase(4);
			}
		}
		
		if(doorToClose) {
			
			if(doorSlider.limitState == JointLimitState2D.LowerLimit) {
                doorBody.isKinematic = true;
				StopGear();
				doorToClose = false;
                SetPhase(2);
			}
		
		}
		
		if(gearToConnect) {
			
			// The stick has reached its upper limit, so the gear is engaged and the door stays
			// closed in phase 2.
			if(stickSlider.limitState == JointLimitState2D.UpperLimit) {
				
	
				doorBody.isKinematic = true;

				gearToConnect = false;

                SetPhase(2);
              
			}		
		}
		
		if(gearToRest) {
			
			if(stickSlider.limitState == JointLimitState2D.LowerLimit) {
				
				gearToRest = false;
                SetPhase(0);
			}		
		}
		
	}

	
	protected void StartGearToOpen() {

        gearIsActive = true;
        if (!audios[1].isPlaying)
            audios[1].Play();

        // The gear turns only as a visual and audio cue while the door moves; StopGear runs when
        // the door reaches a limit.
        tmpMotor.maxMotorTorque = 10000;
        tmpMotor.motorSpeed = gearSpeed;
        gearHinge.motor = tmpMotor;
        gearHinge.useMotor = true;

    }

    protected void StartGearToClose() {

        gearIsActive = true;
        if (!audios[1].isPlaying)
            audios[1].Play();
        	
		tmpMotor.maxMotorTorque = 10000;
		tmpMotor.motorSpeed = -gearSpeed;
		gearHinge.motor = tmpMotor;
		gearHinge.useMotor = true;

    }
	
	protected void StopGear() {

        gearIsActive = false;
        audios[1].Stop();

        gearHinge.useMotor = false;
		
	}
		
	protected void ConnectGear() {
		
        // Entering phase 1 makes Arbitrate switch the machine on, which plays the startup sound
        // the first time.
        SetPhase(1);

        gearToConnect = true;

        tmpMotor.maxMotorTorque = 10000;
		tmpMotor.motorSpeed = -stickSpeed;
		stickSlider.motor = tmpMotor;
		
		
		
	}
	
	protected void DisconnectGear() {

        SetPhase(1);

		gearToRest = true;	
		tmpMotor.maxMotorTorque = 10000;
		tmpMotor.motorSpeed = stickSpeed;
		stickSlider.motor = tmpMotor;

        audios[0].clip = machineShutdownSound;
        audios[0].Play();

    }
	
	protected void Open() {

        SetPhase(3);

        StartGearToOpen();
        doorBody.isKinematic = false;

        doorToOpen = true;
		tmpMotor.maxMotorTorque = 10000;
		tmpMotor.motorSpeed = -doorSpeed;
		doorSlider.motor = tmpMotor;
		
	
	}
	
	protected void Close() {

        SetPhase(3);

        StartGearToClose();
		doorBody.isKinematic = false;

        doorToClose = true;
		tmpMotor.maxMotorTorque = 10000;
		tmpMotor.motorSpeed = doorSpeed;
		doorSlider.motor = tmpMotor;
	
	}
	
	
	public void Activate() {
		
		// Counts map to phases: 0 goes to phase 0, 1 to triggerLimit-1 go to phase 2, and exactly
		// triggerLimit goes to phase 4. With triggerLimit 3, counts 1 and 2 engage the gear and
		// count 3 opens the door. Counts above the limit change nothing, and 0 is reached here
		// only from -1.
		activationCount++;
		if(activationCount == 0) {
			
			ToPhaseZero ();
		}
		
		if ((activationCount > 0) && (activationCount < triggerLimit)) {
			
			ToPhaseTwo();
		}
		
		if(activationCount == triggerLimit) {
			
			ToPhaseFour();
		}
		
	}
	
	
	/// <summary>
	/// Mirrors Activate with a decrement; DarkDoors overrides it.
	/// </summary>
	public virtual void Deactivate() {
		
		activationCount--;
		if(activationCount == 0) {
			
			ToPhaseZero ();
		}
		
		if ((activationCount > 0) && (activationCount < triggerLimit)) {
			
			ToPhaseTwo();
		}
		
		if(activationCount == triggerLimit) {
			
			ToPhaseFour();
		}
		
	}

    protected void SetPhase(int newphase)
    {
        phase = newphase;
        Arbitrate();
    }

    protected void Arbitrate()
    {

        // Any phase other than 0 keeps the machine on. MachineOn and MachineOff return early when
        // the state is already set, so sounds do not restart.
        if(phase == 0)
        {
            MachineOff();
        }
        else
        {
            MachineOn();
        }

        if(phase != targetPhase)
        {
            if (phase == 1)
            {
                return;
            }
            else if(phase == 3)
            {
                return;
            }
            else
            {
                // Continues the chain from a resting phase. Opening from phase 0 goes ConnectGear,
                // then phase 2, then Open, then phase 4. Closing from phase 4 goes Close, then
                // phase 2, then DisconnectGear, then phase 0.
                if (targetPhase == 0)
                {
                    ToPhaseZero();
                }
                if (targetPhase == 2)
                {
                    ToPhaseTwo();
                }
                if (targetPhase == 4)
                {
                    ToPhaseFour();
                }
            }
        }
    }

    protected void MachineOn()
    {
        if (machineIsActive) return;
        machineIsActive = true;

        activeGlowObject.SetActive(true);
        pSys.enableEmission = true;

        audios[0].clip = machineStartupSound;
        audios[0].Play();
    }

    protected void MachineOff()
    {
        if (!machineIsActive) return;
        machineIsActive = false;

        activeGlowObject.SetActive(false);
        pSys.enableEmission = false;
    }

    protected void ToPhaseZero()
    {

        targetPhase = 0;

        if(phase == 0)
        {
            return;
        }
        else if(phase == 1 || phase == 2)
        {
            DisconnectGear();
        }
        else if(phase == 3 || phase == 4)
        {
            Close();
        }
        else
        {
            return;
        }


    }

    protected void ToPhaseTwo()
    {
        targetPhase = 2;

        if (phase == 0 || phase == 1)
        {
            ConnectGear();
        }
        else
        {
            if (phase == 2)
            {
                return;
            }
            if (phase == 3 || phase == 4)
            {
                Close();
            }
        }
    }

    protected void ToPhaseFour()
    {
        targetPhase = 4;

        if (phase == 0 || phase == 1)
        {
            ConnectGear();
        }
        else
        {
            if (phase == 2 || phase == 3)
            {
                Open();
            }
            if (phase == 4)
            {
                return;
            }
        }
    }

}
