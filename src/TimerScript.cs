using UnityEngine;
using System.Collections;

/// <summary>
/// Relays timed Activate/Deactivate to one target; it also answers those messages itself.
/// </summary>
public class TimerScript : MonoBehaviour {
    bool isLoopActive = false;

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

    /// <summary>
    /// With defaults: Activate at 1 s, Deactivate at 2 s, next Activate at 4 s.
    /// </summary>
    IEnumerator Loop()
    {
        isLoopActive = true;
        // Only checked between cycles, so a stopped loop still finishes its current cycle.
        while (isLoopActive)
        {
            yield return new WaitForSeconds(delayActivationBySeconds);
            target.SendMessage("Activate");
            yield return new WaitForSeconds(delayDeactivationBySeconds);
            target.SendMessage("Deactivate");
            yield return new WaitForSeconds(delayReactivationBySeconds);
        }
    }

    IEnumerator LoopOnce()
    {
        yield return new WaitForSeconds(delayActivationBySeconds);
        target.SendMessage("Activate");
        yield return new WaitForSeconds(delayDeactivationBySeconds);
        target.SendMessage("Deactivate");
    }

    /// <summary>
    /// isLoopOnce wins over isLoopingTimer; each call starts another coroutine.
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
            StartCoroutine(Loop());
        }
        if (!isLoopingTimer)
        {
            StartCoroutine(ActivateOnce());
        }
    }

    void Deactivate()
    {
        // A loop-once timer ignores Deactivate.
        if (isLoopOnce) return;
        if (!isActive)
        {
            // An inactive timer passes Deactivate straight through without delay.
            target.SendMessage("Deactivate");
            return;
        }
        if (isLoopingTimer)
        {
            isLoopActive = false;
        }
        if (!isLoopingTimer)
        {
            StartCoroutine(DeactivateOnce());
        }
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
