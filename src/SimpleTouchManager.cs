using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SimpleTouchManager : MonoBehaviour {

    public GameObject[] grabbers;
    TouchGrabberScript[] grabscripts;

    /// <summary>
    /// Maps a fingerId to the index of the grabber serving it; freeIndexes holds the indexes not in
    /// use.
    /// </summary>
    Dictionary<int, int> touchID_dic;

    ArrayList freeIndexes;

	float lastResetTime;

	// Use this for initialization
	void Start () {
        
        touchID_dic = new Dictionary<int, int>();

        freeIndexes = new ArrayList();

        // get and initialize grabbers

        grabscripts = new TouchGrabberScript[grabbers.Length];

        for (int i = 0; i < grabscripts.Length; i++)
        {
            grabscripts[i] = grabbers[i].GetComponent<TouchGrabberScript>();
            freeIndexes.Add(i);
        }


	}
	
	// Update is called once per frame
	void Update () {

        Touch[] touches = Input.touches;

        // iterate through touches
        for (int i = 0; i < Input.touchCount; i++)
        {

            // is there a new touch?
            if (touches[i].phase == TouchPhase.Began)
            {
                // allocate grabber if possible
                if (freeIndexes.Count > 0)
                {
                    // Takes the first free grabber; extra fingers beyond the grabber count are
                    // logged and ignored.
                    touchID_dic.Add(touches[i].fingerId, (int)freeIndexes[0]);
                    grabscripts[(int)freeIndexes[0]].StartTouch();
                    freeIndexes.RemoveAt(0);
                }
                else // grabber overload
                {
                    Debug.Log("grabber overload");
                }
            }

            // is a finger finished?
            if ((touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled) && touchID_dic.ContainsKey(touches[i].fingerId))
            {
                // Returns the grabber to the free list and releases its target before forgetting
                // the finger.
                freeIndexes.Add(touchID_dic[touches[i].fingerId]);
                grabscripts[touchID_dic[touches[i].fingerId]].StopTouch();
                touchID_dic.Remove(touches[i].fingerId);
            }

            // if the finger is tracked, make sure the grabber state is updated
            if (touchID_dic.ContainsKey(touches[i].fingerId))
            {
                // Runs on the Began frame too, so a new grabber gets its position before its first
                // cast.
                grabscripts[touchID_dic[touches[i].fingerId]].RefreshTouch(touches[i].position);
            }
            
        }

        // - out of synch part:

        // are there more tracked touches in the dictionary than in the touch array?
        // if so, something went wrong. Flush it and start over..
        if (touchID_dic.Count > touches.Length)
        {
            Debug.Log("touches out of synch, flushing...");
            Reset();
        }

	}

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Reset();
        }
    }

	void OnLevelWasLoaded(int level) {
	}

    /// <summary>
    /// Rebuilds freeIndexes in order 0..n-1 and stops every grabber, also on app pause.
    /// </summary>
    void Reset()
    {
        Debug.Log("Touches reset");

        touchID_dic.Clear();
        freeIndexes.Clear();

        for (int i = 0; i < grabscripts.Length; i++)
        {
            grabscripts[i].StopTouch();
            freeIndexes.Add(i);
        }
    }

    bool TouchArrayContains(Touch[] touches, int touchId)
    {
        for (int i = 0; i < touches.Length; i++)
        {
            if (touches[i].fingerId == touchId)
            {
                return true;
            }
        }
        return false;
    }
}
