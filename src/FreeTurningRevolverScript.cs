/*
 * Runs a steam-driven wheel whose hinge motor direction is decided by two request counters.
 * ActivateCW, ActivateCCW and their Deactivate counterparts change CwCount or CcwCount, and
 * ArbitrateRotation then picks the side with more requests or shuts the machine down on a tie.
 * Turning swaps the on and off sprites, unfreezes the body's rotation, and starts steam, glow and
 * the startup-then-loop sound. The direction symbol flips when the direction changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeTurningRevolverScript : MonoBehaviour {

    private HingeJoint2D axis;
    private GameObject machineOn;
    private GameObject machineOff;
    public float turnSpeed = 30;
    public int CwCount;
    public int CcwCount;
    private bool isCw = true;
    private GameObject turnSymbol;
    private AudioSource aud;
    private ParticleSystem psys;
    public float symbolRotationSpeed = 1;
    private Quaternion targetRotation;
    private GameObject activeGlowObject;
    public AudioClip startupSound;
    public AudioClip shutdownSound;
    public AudioClip runningLoopSound;
    private Rigidbody2D rb;

    // Use this for initialization
    void Start ()
    {
        axis = GetComponent<HingeJoint2D>();
        machineOn = transform.Find("SteamMachineOn").gameObject;
        machineOff = transform.Find("SteamMachineOff").gameObject;
        JointMotor2D motor = axis.motor;
        motor.motorSpeed = turnSpeed;
        axis.motor = motor;
        turnSymbol = transform.Find("Symbol").gameObject;
        aud = GetComponent<AudioSource>();
        psys = transform.Find("Steam").GetComponent<ParticleSystem>();
        activeGlowObject = transform.Find("Symbol").transform.Find("ActiveGlow").gameObject;
        rb = GetComponent<Rigidbody2D>();
        // Rotation stays frozen until MachineOn, so the motor set above cannot turn the wheel
        // before the first request.
        rb.freezeRotation = true;
    }

    IEnumerator SymbolTurn()
    {
        // With the default 0.02 s fixed step this loop runs 50 times, one per physics step, for
        // about one second. Lerp clamps its factor, so a symbolRotationSpeed of 1 makes the first
        // step land on targetRotation.
        for (float i = 0; i < 1f; i += Time.fixedDeltaTime)
        {
            turnSymbol.transform.localRotation = Quaternion.Lerp(turnSymbol.transform.localRotation, targetRotation, symbolRotationSpeed);
            yield return new WaitForFixedUpdate();
        }
    }

    void TurnCCW() 
    {
        // Coroutines cannot start on an inactive object, so the request is ignored here; the
        // caller has still changed the counters.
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

        JointMotor2D motor = axis.motor;
        motor.motorSpeed = -turnSpeed;
        axis.motor = motor;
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

        // The coroutine's first step already ran inside StartCoroutine toward the 180° target;
        // after this assignment every later step heads to the identity rotation instead.
        targetRotation = Quaternion.Euler(0, 0, 0);

        JointMotor2D motor = axis.motor;
        motor.motorSpeed = turnSpeed;
        axis.motor = motor;
        isCw = true;
    }

    void ArbitrateRotation() 
    {
        // Counters are not clamped: two DeactivateCW calls from zero give CwCount -2 against
        // CcwCount 0, which selects TurnCCW.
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

    /// <summary>
    /// Waits exactly the startup clip's length before switching to the looping clip.
    /// </summary>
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
        rb.freezeRotation = false;
        machineOn.SetActive(true);
        machineOff.SetActive(false);
        psys.Play();
        activeGlowObject.SetActive(true);
            // Restarting here means every arbitration that keeps the machine running replays the
            // startup sound from the beginning.
            StopCoroutine("StartupSound");
            StartCoroutine("StartupSound");
    }

    void MachineOff() 
    {
        rb.freezeRotation = true;
        machineOn.SetActive(false);
        machineOff.SetActive(true);
        // Stopping the coroutine keeps a pending switch to the running loop from replacing the
        // shutdown sound.
        StopCoroutine("StartupSound");
        aud.clip = shutdownSound;
        aud.Play();
        aud.loop = false;
        psys.Stop();
        activeGlowObject.SetActive(false);
    }


}
