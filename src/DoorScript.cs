/*
 * Turns a sprite door passable once enough Open calls are outstanding. Open and Close raise and
 * lower a shared count, and crossing activationLimit makes the collider a trigger and hides the
 * sprite, or restores both.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {

    public int activationLimit = 1;

    private int activationCount = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Open() 
    {
        activationCount++;
        if (activationCount >= activationLimit)
        {
            GetComponent<Collider2D>().isTrigger = true;
            GetComponent<SpriteRenderer>().enabled = false;
        }
        Debug.Log("activation" + activationCount.ToString());
    }

    /// <summary>
    /// Nothing clamps the count, so extra Close calls take it below zero.
    /// </summary>
    public void Close() 
    {
        activationCount--;
        if (activationCount < activationLimit) 
        {
            GetComponent<Collider2D>().isTrigger = false;
            GetComponent<SpriteRenderer>().enabled = true;
        }
        Debug.Log("activation" + activationCount.ToString());
    }
}
