/*
 * Counts incoming Activate and Deactivate messages and passes them on to every target, depending
 * on whether the count has reached activationThreshold.
 */
using UnityEngine;

public class TriggerGateScript : MonoBehaviour {
    public GameObject[] targets;
	int activationCount;
	public int activationThreshold = 1;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Activate()
    {
        activationCount++;
        // With a threshold of 2, the first Activate (count 1) sends nothing and the second (count
        // 2) sends; every Activate after that sends again.
        if (activationCount >= activationThreshold)
        {
            foreach (GameObject target in targets)
            {
                target.SendMessage("Activate");
            }
        }
    }
    void Deactivate()
    {
        // There is no lower bound, so more Deactivates than Activates make the count negative, and
        // every Deactivate below the threshold is sent on.
        activationCount--;
        if (activationCount < activationThreshold)
        {
            foreach (GameObject target in targets)
            {
                target.SendMessage("Deactivate");
            }
        }
    }

    void ChangeThreshold(int value)
    {
        activationThreshold = value;
    }

    void ChangeTarget(GameObject target)
    {
        // Only the first entry is replaced, and targets must already have at least one element.
        targets[0] = target;
    }
}
