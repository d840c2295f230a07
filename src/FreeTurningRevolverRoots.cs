/*
 * Drives a revolving door through its hinge motor. Callers add or remove clockwise and
 * counter-clockwise requests, and ArbitrateRotation turns the door toward the larger count or
 * switches the machine off when they tie. Turning on makes the body dynamic, shows the running
 * machine, steam, glow and sound, and flips the direction symbol; turning off makes the body
 * kinematic again. JammDoor runs a routine that flips the counts every 0.1 s, so the door rattles
 * in place until ShutDoor or StopCoroutine stops it and zeroes both counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FreeTurningRevolverRoots : MonoBehaviour
{
    private HingeJoint2D axis;
    private GameObject machineOn, machineOff;
    public float turnSpeed = 30f;

    private bool isCw = true;

    public int CwCount;
    public int CcwCount;

    public float symbolRotationSpeed = 1f;
    private GameObject turnSymbol;

    // AUDIO
    private AudioSource aud;
    public AudioClip startupSound;
    public AudioClip shutdownSound;
    public AudioClip runningLoopSound;

    // particles
    private ParticleSystem psys;

    // optimization stuff
    private Quaternion targetRotation;

    // activeGlow
    private GameObject activeGlowObject;

    /// <summary>
    /// Created once in Start and reused, so each start and stop acts on the same enumerator
    /// instance.
    /// </summary>
    private IEnumerator rollRoutine;
    private Quaternion startRotation;

    public bool IsMachineOn
    {
        get
        {
            if (machineOn.activeSelf)
            {
                return true;
            }
            return false;

        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // transform.Find returns null for a missing child, so these .gameObject calls throw unless
        // SteamMachineOn, SteamMachineOff, Symbol with its ActiveGlow child, and Steam all exist.
        axis = GetComponent<HingeJoint2D>();
       machineOn = transform.Find("SteamMachineOn").gameObject;
       machineOff = transform.Find("SteamMachineOff").gameObject;

       JointMotor2D m = axis.motor;
       m.motorSpeed = turnSpeed;
       axis.motor = m;

       turnSymbol = transform.Find("Symbol").gameObject;

       aud = GetComponent<AudioSource>();

       psys = transform.Find("Steam").GetComponent<ParticleSystem>();

       activeGlowObject = transform.Find("Symbol").transform.Find("ActiveGlow").gameObject;
       rollRoutine = TryActivate();
    }


    IEnumerator SymbolTurn()
    {
        // Runs for one second of fixed steps, 50 at 0.02 s; with the default symbolRotationSpeed
        // of 1, the Lerp reaches the target on the first step.
        for (float i = 0; i < 1f; i += Time.fixedDeltaTime)
        {
            turnSymbol.transform.localRotation = Quaternion.Lerp(turnSymbol.transform.localRotation, targetRotation, symbolRotationSpeed);
            yield return new WaitForFixedUpdate();
        }

    }


    void TurnCCW()
    {

        // Starting a coroutine on an inactive object fails, so requests are ignored while the door
        // is inactive.
        if (!gameObject.activeSelf)
        {
            return;
        }
        MachineOn();
        if (isCw)
        {
             targetRotation = Quaternion.Euler(0, 180, 0);

            StopCoroutine("SymbolTurn");
            StartCoroutine("SymbolTurn");
        }


        
          JointMotor2D m = axis.motor;
        // Negative motor speed turns the hinge counter-clockwise; TurnCW sets it back to
        // +turnSpeed.
        m.motorSpeed = -turnSpeed;
        axis.motor = m;

        isCw = false;


    }

    void TurnCW()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        MachineOn();
        if (!isCw)
        {
            targetRotation = Quaternion.Euler(0, 180, 0);
            StopCoroutine("SymbolTurn");
            StartCoroutine("SymbolTurn");
        
        }
        targetRotation = Quaternion.Euler(0, 0, 0);
        
        JointMotor2D m = axis.motor;
        m.motorSpeed = turnSpeed;
        axis.motor = m;
        isCw = true;
    }


    void ArbitrateRotation()
    {
        // Example: two clockwise requests and one counter-clockwise give 2 > 1, so TurnCW runs;
        // removing one clockwise request leaves 1 = 1, and the machine switches off.
        if (CcwCount == CwCount)
        {
            MachineOff();
        }
        else if (CcwCount > CwCount)
        {
            
            TurnCCW();
        }
        else
        {
            
            TurnCW();
        }
    }

    void ActivateCCW()
    {
        CcwCount++;
        ArbitrateRotation();
    }

    void ActivateCW()
    {
        CwCount++;
        ArbitrateRotation();
    }


    void DeactivateCCW()
    {
        CcwCount--;
        ArbitrateRotation();
    }


    void DeactivateCW()
    {
        CwCount--;
        ArbitrateRotation();
    }

    IEnumerator StartupSound()
    {
        aud.clip = startupSound;
        aud.Play();
        yield return new WaitForSeconds(startupSound.length);
        aud.clip = runningLoopSound;
        aud.loop = true;
        aud.Play();
    }

    void MachineOn()
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        machineOn.SetActive(true);
        machineOff.SetActive(false);
        psys.Play();
        activeGlowObject.SetActive(true);
        // Stopped first so only one startup sequence runs; during jamming this restarts the
        // startup clip every 0.1 s.
        StopCoroutine("StartupSound");

        StartCoroutine("StartupSound");
    }

    void MachineOff()
    {
        GetComponent<Rigidbody2D>().isKinematic = true;
        machineOn.SetActive(false);
        machineOff.SetActive(true);
        StopCoroutine("StartupSound");

        aud.clip = shutdownSound;
        aud.Play();
        aud.loop = false;
        psys.Stop();
        activeGlowObject.SetActive(false);

    }

    public void JammDoor()
    {
        MachineOn();
        StartCoroutine(rollRoutine);

    }

    public void ShutDoor()
    {
        MachineOff();
        StopCoroutine(rollRoutine);
        CwCount = 0;
        CcwCount = 0;
    }

    /// <summary>
    /// Used when buttons take over: ends the jam without switching the machine off, unlike
    /// ShutDoor.
    /// </summary>
    public void StopCoroutine()
    {
        StopCoroutine(rollRoutine);
        CwCount = 0;
        CcwCount = 0; 
    }
    IEnumerator TryActivate()
    {
        CwCount = 0;
        CcwCount = 0;
        while (true)
        {
      
      
            yield return new WaitForSeconds (0.1f);
            CwCount = 1;
            CcwCount = 0;
            ArbitrateRotation();
            yield return new WaitForSeconds (0.1f);
            CwCount = 0;
            CcwCount = 1;
            ArbitrateRotation(); 
        
    }


    }
    
}
