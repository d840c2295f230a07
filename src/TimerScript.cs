/*
 * Passes Activate and Deactivate messages on to target after delays, in one of three modes.
 * isLoopOnce sends one delayed Activate and Deactivate pair. A looping timer repeats the pair, and
 * any other timer delays each message once. Start calls Activate, so the timer runs from the
 * beginning. isLoopActive asks a running loop to stop, and isLoopRunning keeps a second loop from
 * starting.
 */
using UnityEngine;
using System.Collections;

public class TimerScript : MonoBehaviour {
    /// <summary>
    /// isLoopActive is the request to keep looping; isLoopRunning tells whether the loop coroutine
    /// is still alive.
    /// </summary>
    bool isLoopActive = false;
    bool isLoopRunning = false;

    public bool isLoopOnce = false;
    public GameObject target;
    public float delayActivationBySeconds = 1f;
    public float delayDeactivationBySeconds = 1f;
    public float delayReactivationBySeconds = 1f;

    public bool isLoopingTimer = true;
    public bool isActive = true;


	// Use this for initialization
	void Start () {
        Activate();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator Loop()
    {
        isLoopActive = true;
        isLoopRunning = true;
        // With every delay at 1: Activate at 1 s, Deactivate at 2 s, then the next Activate at 4
        // s, because the reactivation and activation waits come one after the other.
        while (isLoopActive)
        {
            yield return new WaitForSeconds(delayActivationBySeconds);
            target.SendMessage("Activate");
            yield return new WaitForSeconds(delayDeactivationBySeconds);
            target.SendMessage("Deactivate");
            yield return new WaitForSeconds(delayReactivationBySeconds);
        }
        // Reached only after a full cycle finishes with isLoopActive false; until then, Activate
        // does not start a second loop.
        isLoopRunning = false;
    }

    IEnumerator LoopOnce()
    {
        yield return new WaitForSeconds(delayActivationBySeconds);
        target.SendMessage("Activate");
        yield return new WaitForSeconds(delayDeactivationBySeconds);
        target.SendMessage("Deactivate");
    }

    /// <summary>
    /// isLoopOnce wins over isLoopingTimer; each call starts another coroutine, except that a
    /// looping timer keeps its one running loop going.
    /// </summary>
    void Activate()
    {
        if (!isActive) return;
        if (isLoopOnce)
        {
            StartCoroutine(LoopOnce());
            return;
        }
        if (isLoopingTimer)
        {
            isLoopActive = true;
            if (!isLoopRunning)
            {
                StartCoroutine(Loop());
            }
        }
        // isLoopingTimer does not change between the two checks, so only one of them runs.
        if (!isLoopingTimer)
        {
            StartCoroutine(ActivateOnce());
        }
    }

    void Deactivate()
    {
        if (isLoopOnce) return;
        // When the timer is inactive, Deactivate is passed on at once, without any delay.
        if (!isActive)
        {
            target.SendMessage("Deactivate");
            return;
        }
        if (isLoopingTimer)
        {
            // The loop notices this at its next check, so the rest of the current cycle's messages
            // are still sent; an Activate before then sets the flag again and the same loop goes
            // on.
            isLoopActive = false;
        }
        if (!isLoopingTimer)
        {
            // A pending ActivateOnce is not cancelled, so the messages arrive in the order their
            // delays run out.
            StartCoroutine(DeactivateOnce());
        }
    }

    void OnDisable()
    {
        // Disabling stops the loop, so the next Activate starts a new one.
        isLoopRunning = false;
    }

    IEnumerator ActivateOnce()
    {
        yield return new WaitForSeconds(delayActivationBySeconds);
        target.SendMessage("Activate");
    }

    IEnumerator DeactivateOnce()
    {
        yield return new WaitForSeconds(delayDeactivationBySeconds);
        target.SendMessage("Deactivate");
    }
}
