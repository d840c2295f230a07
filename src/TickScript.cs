/*
 * Sends Activate to every target every interval seconds while isActive is true.
 */
using UnityEngine;
using System.Collections;

public class TickScript : MonoBehaviour {
    public GameObject[] targets;
    public float interval = 3f;
    public bool isActive = true;

    IEnumerator Interval()
    {
        // isActive is checked only before each wait, so setting it false during a wait still lets
        // one more round of Activate go out.
        while (isActive)
        {
            yield return new WaitForSeconds(interval);
            foreach (GameObject target in targets)
            {
                target.SendMessage("Activate");
            }
        }
    }

	// Use this for initialization
	void Start () {
        StartCoroutine("Interval");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
