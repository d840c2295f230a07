/*
 * Steps a counter each time the object receives an Activate message, and forwards Activate to
 * every object in target on the call where the counter lands on wantedID.
 */
using UnityEngine;
using System;
using Array = System.Array; 

public class CasteBossRevoDoorScript : MonoBehaviour
{
	public int curID;
	public int wantedID;
	public GameObject[] target = new GameObject [0];
	public bool Correct;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    void Activate()
    {



        // Values run 1, 2, 3, 4 and then wrap: from 4 the increment gives 5, which the next check
        // turns into 1. Starting from 0, the first call gives 1.
        if (curID < 5) 
        {
            curID++;
        }
        if (curID == 5) 
        {
            curID = 1;
        }
        // Targets receive the message only on the call that reaches wantedID, not on every call
        // while the counter sits there.
        if (curID == wantedID) 
        {
            foreach (GameObject go in target) 
            {
                go.SendMessage("Activate");
            }
        }
    }
}
