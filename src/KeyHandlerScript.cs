/*
 * Runs a repeating round. One still-enabled key from trueKeys becomes keys[0] and is shown, and
 * each key in keys is reset and moved to a random spot at least minKeyDistance from the others
 * placed that round. The goo distance joints are released, and after intervalInSeconds keys[0] is
 * hidden again. Keys whose colliders are disabled drop out of the pool; once it is empty, all keys
 * are destroyed, the shutter is hidden and Stop is sent. SetInterval lets another object change
 * the round length.
 */
using UnityEngine;
using System.Collections;

public class KeyHandlerScript : MonoBehaviour {

	public GameObject[] trueKeys;
	private System.Collections.ArrayList trueKeyList;
	public GameObject[] keys;

	private GameObject keyContainer;
	public float intervalInSeconds;
	public float randomBounds;

	System.Collections.ArrayList points;
	public GameObject[] goos;
	public GameObject shutter;
	bool cycleActive = true;

	public  float minKeyDistance = 3.0F;
	public int allowedNumberofClashAvoidance = 50;



	// Use this for initialization
	void Start () {
		points = new System.Collections.ArrayList ();
		trueKeyList =new System.Collections.ArrayList (trueKeys);
		// keys[0] is read here, so keys needs at least one entry when Start runs.
		keyContainer = keys [0].transform.parent.gameObject;

		StartCoroutine (TeleportCycle ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator TeleportCycle () {
        while (cycleActive)
        {
            // At most five random draws are made per round, and each draw of a disabled key
            // removes it. If all five hit disabled keys while the pool still has entries, keys[0]
            // is left as it was and is not shown again.
            for (int i = 0; i < 5; i++)
            {
                int k = Random.Range(0, trueKeyList.Count);
                GameObject target = (GameObject)trueKeyList[k];
				Collider2D key_collider = target.GetComponent<Collider2D> ();
				if(!key_collider.enabled){
					trueKeyList.Remove (target);
				}
					
				if (key_collider.enabled) {
					keys [0] = target;
					keys [0].SetActive (true);

					break;
				}
				if (trueKeyList.Count == 0) {
					break;
				}
            }
            if (trueKeyList.Count == 0)
            {
                foreach (GameObject key in keys)
                {
                    Destroy(key.gameObject);
                    shutter.SetActive(false);
                    cycleActive = false;
                	SendMessage("Stop");
                    
                }
                
                break;
            }
            
            foreach (GameObject key in keys)
            {
                key.SendMessage("Reset");
                foreach (GameObject goo in goos)
                {
                    DistanceJoint2D distJoint = goo.GetComponent<DistanceJoint2D>();
                    distJoint.connectedBody = null;
                    distJoint.enabled = false;
                }
                // Tries up to allowedNumberofClashAvoidance random spots; if every one lies within
                // minKeyDistance of a spot already taken, the key keeps its old position. For
                // example, with a spot at (0,0) and distance 3, a try at (2,2) is 2.83 away and is
                // rejected.
                for (int i = 0; i < allowedNumberofClashAvoidance; i++)
                {
                    Vector3 position = new Vector3(
                                            Random.Range(-randomBounds, randomBounds),
                                            Random.Range(-randomBounds, randomBounds),
                                            key.transform.position.z);
                    int clashing = 0;
                    foreach (Vector3 point in points)
                    {
                        if (Vector3.Distance(point, position) <= minKeyDistance)
                        {
                            clashing++;
                        }
                    }
                    if (clashing == 0)
                    {
                        points.Add(position);
                        key.transform.position = position;
                        break;
                    }
                }
            }
            
            points.Clear();
            yield return new WaitForSeconds (intervalInSeconds);
            keys[0].SetActive(false);

        }
    }
	void SetInterval (float newInterval) {
		intervalInSeconds = newInterval;
	}
}
