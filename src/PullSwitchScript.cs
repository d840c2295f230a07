/*
 * Turns a 2D slider joint into a switch: reaching the upper limit sends Activate to every target,
 * and reaching the lower limit sends Deactivate.
 */
using UnityEngine;

public class PullSwitchScript : MonoBehaviour 
{
	public GameObject[] targets = new GameObject[1];

	SliderJoint2D joint;

	/// <summary>
	/// Remembers the last message sent, so each limit fires once per visit and positions between
	/// the limits change nothing.
	/// </summary>
	bool isActivated = false;
	// Use this for initialization
	void Start () 
	{
		joint = gameObject.GetComponent<SliderJoint2D>();
	}

    void Activate()
    {
        foreach (var target in targets)
        {
            // Empty array entries are skipped.
            if (target)
                target.SendMessage("Activate");
        }
    }
    void Deactivate()
    {
        foreach (var target in targets)
        {
            if (target)
                target.SendMessage("Deactivate");
        }
    }
	// Update is called once per frame
	void Update () 
	{
		if(joint.limitState == JointLimitState2D.UpperLimit)
		{
			if(isActivated == false)
			{
				Activate ();
				isActivated = true;
			}

		}
        if(joint.limitState == JointLimitState2D.LowerLimit)
        {
            if(isActivated == true)
            {
                Deactivate();
                isActivated = false;
            }
        }

	}

}
