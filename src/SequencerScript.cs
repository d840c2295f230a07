using UnityEngine;
using System.Collections;

//This class is written as a listener/invoker for the state object objects (like RevolverScript)
//It goes through its list of objects in sequential order (so reset objects to make this reusable)

//SequencerScript also forwards messages (when there is just one state object attached)
//In this way, it backtracks levers attached to it, and also collects its own connections (which it can use like as LeverScript can)
//In both cases we utlilize messaging to decouple Lever/Sequencer and Sequencer/other objects.

public class SequencerScript : MonoBehaviour {

    private int sequenceCounter = 0;
    public GameObject [] sequenceArray;
    private int triggerCount = 0;
    public int triggerLimit = 1;
    public float forceDelayTime = 0f;
    private bool timeLocked = false;
    public bool isTurnaround = true;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    /// <summary>
    /// Ignores further activations for forceDelayTime seconds.
    /// </summary>
    private IEnumerator LockCycle()
    {
        timeLocked = true;
        yield return new WaitForSeconds(forceDelayTime);
        timeLocked = false;
    }

    /// <summary>
    /// Counts incoming triggers and, once triggerLimit is reached, activates the next object in the
    /// array.
    /// </summary>
    void Activate()
    {
        // Incremented before the lock check, so triggers that arrive while locked still count
        // toward the limit.
        triggerCount++;

        if (timeLocked)
        {
            return;
        }

        if (triggerCount >= triggerLimit)
        {
            // With turnaround on, the sequence wraps back to the first object. With it off, it
            // stops after the last object.
            if(sequenceCounter >= sequenceArray.Length && isTurnaround)
            {
                sequenceCounter = 0;
            }

            if(sequenceCounter >= sequenceArray.Length)
            {
                return;
            }

            sequenceArray[sequenceCounter].SendMessage("Activate");
            sequenceCounter++;

            if(forceDelayTime > 0)
            {
                StartCoroutine("LockCycle");
            }
        }
    }

    void Deactivate()
    {
        triggerCount--;
    }
}
