/*
 * Opens and closes a door object by playing its open_door or close_door animation clip and
 * switching its collider between trigger and solid, once the number of active triggers reaches
 * triggerLimit. Activate and Deactivate adjust that count and refresh the indicator sprites that
 * show how many triggers are held. They then call StartOperation or StopOperation, which move the
 * door away from or back to its default state. A one-use door stops responding after its first
 * counted start.
 */
using UnityEngine;

public class DoorScript2 : MonoBehaviour {

    public int triggerLimit = 1;
    public Color offColor;
    public Color onColor;
    public GameObject[] indicators = new GameObject[4];
    public bool isOpenByDefault = false;
    public bool isOneUseOnly = false;

    private bool isOpen = false; //Is door currently open?
    private int triggerCount = 0; //Number of objects being interacted with
    private int activationCount = 0; //For one-use-only

    private GameObject doorObject;
    public AudioClip openSound;
    public AudioClip closeSound;

	// Use this for initialization
	void Start ()
    {
        // Find by a plain name searches direct children only, so only a child named Door directly
        // under this object is used.
        if (this.transform.Find("Door")) //If there is a child door, assume that the child is the movable door
        {
            doorObject = this.transform.Find("Door").gameObject;
        }
        else //else suppose this is the door
        {
            doorObject = this.gameObject;
        }

        // Opening here sets isOpen, so the first StartOperation of a normally open door closes it.
        if (isOpenByDefault) 
        {
            Open();
        }

        OperateIndicators();

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void Activate() 
    {
        triggerCount++;
        OperateIndicators();
        if (triggerCount >= triggerLimit)
        {
            StartOperation();
        }
    }

    void Deactivate()
    {
        triggerCount--;
        OperateIndicators();
        if (triggerCount < triggerLimit)
        {
            StopOperation();
        }
    }

    private void StartOperation() 
    {
        if (isOneUseOnly && activationCount > 0)
        {
            return;
        }
        if (!isOpenByDefault && !isOpen)
        {
            Open();
        }
        if (isOpenByDefault && isOpen) 
        {
            Close();
        }
        activationCount++;
    }

    private void StopOperation() 
    {
        if (isOneUseOnly && activationCount > 0)
        {
            return;
        }
        if (!isOpenByDefault && isOpen)
        {
            Close();
        }

        if (isOpenByDefault && !isOpen) 
        {
            Open();
        }
    }

    /// <summary>
    /// Indicators below triggerCount get onColor and the rest get offColor, and any at index
    /// triggerLimit or above are hidden. For example, four indicators with limit 2 and count 1 give
    /// index 0 on, index 1 off, and indexes 2 and 3 hidden. Hidden indicators are never shown again
    /// here.
    /// </summary>
    private void OperateIndicators() 
    {
        // A null first slot is treated as having no indicators at all.
        if (indicators.Length == 0 || indicators[0] == null) 
        {
            return;
        }
        for (int i = 0; i < indicators.Length; i++)
        {
            if (i < triggerCount)
            {
                indicators[i].GetComponent<SpriteRenderer>().color = onColor;
            }
            else 
            {
                indicators[i].GetComponent<SpriteRenderer>().color = offColor;
            }

            if (i >= triggerLimit) 
            {
                indicators[i].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    private void Open() 
    {
        doorObject.GetComponent<Animation>().Play("open_door");
        // As a trigger the collider stops blocking, so things pass through the open door.
        doorObject.GetComponent<Collider2D>().isTrigger = true;
        if (openSound && GetComponent<AudioSource>())
            PlaySound(openSound);
        isOpen = true;
    }

    private void Close() 
    {
        doorObject.GetComponent<Animation>().Play("close_door");
        doorObject.GetComponent<Collider2D>().isTrigger = false;
        if (closeSound && GetComponent<AudioSource>())
            PlaySound(closeSound);
        isOpen = false;
    }



    void PlaySound(AudioClip clip) 
    { 
        if (GetComponent<AudioSource>() && clip) 
        {
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().Play();
        }
    }
}
