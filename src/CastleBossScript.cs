/*
 * Runs the castle boss encounter by moving BossPhasePoint between phase points, with the main
 * camera following it. FixedUpdate reads both hands' PunchScript.toCrash flags and starts the
 * crash punch. While crashed is set, it hides the hands and slides toward PhasePoints[0]. Once
 * isOpen is set during phase 1, CheckPhase(2) slides toward PhasePoints[1]. Activate and
 * Deactivate messages count triggers, and when that count crosses triggerLimit they open or close
 * the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Array = System.Array; 

public class CastleBossScript : MonoBehaviour
{
	public bool isOpenByDefault;
	public bool isOneUseOnly;
	public bool isOpen;
	private int triggerCount;
	public int triggerLimit = 1;
	private int activationCount;
	public int limit;
	public int count;
	
	
	public GameObject[] PhasePoints = new GameObject[0];
	public GameObject BossPhasePoint;
	public GameObject[] SignDoors = new GameObject[0];
	public GameObject finalDoor;
	public bool crashed;
	public GameObject leftHand;
	public GameObject leftcrashpoint;
	public GameObject rightcrashpoint;
	public GameObject rightHand;
	public GameObject[] doors;
	public int phase;
	public Vector3 cameraPos = new Vector3(0, 0, -100);
	
	/// <summary>
	/// After a level load, the phase point goes back to the origin and the camera goes to
	/// cameraPos.
	/// </summary>
	private void OnLevelWasLoaded(int levelNumber)
	{
		Debug.Log("LevelWasLoaded");

		BossPhasePoint.transform.position = Vector3.zero;

		Camera.main.transform.position = cameraPos;
		
	}
	
	
	void FixedUpdate ()
	{
		// This test runs on every fixed step, so PunchOfDeath is started again on each step while
		// both hands keep toCrash true.
		if (leftHand.GetComponent<PunchScript>().toCrash && rightHand.GetComponent<PunchScript>().toCrash)   
		{
			CheckPhase(1);
			phase = 1;
		}	
        
		if (crashed == true )
		{
			leftHand.SetActive(false);
			rightHand.SetActive(false);
			
			// MoveTowards never overshoots, so the point moves at most 5 units per second and
			// stops exactly on PhasePoints[0].
			Vector3 newpos = Vector3.MoveTowards (BossPhasePoint.transform.position, PhasePoints[0].transform.position, 5 * Time.deltaTime);
			BossPhasePoint.transform.position = newpos;
			
			//camera follow
			newpos.z = cameraPos.z;
			Camera.main.transform.position = newpos;
			
			//set back to default board size
			
			foreach (GameObject d in doors)
			{
				d.GetComponent<AnchorAlignScript>().Align();
			}
		}
		if (isOpen == true && phase == 1)   
		{
			CheckPhase(2);
		}
	}
	/// <summary>
	/// Both punches are issued before the first yield, so they happen during the same step as
	/// StartCoroutine.
	/// </summary>
	IEnumerator PunchOfDeath()  
	{
		leftHand.GetComponent<PunchScript>().PunchToCrash();
		rightHand.GetComponent<PunchScript>().PunchToCrash();
		yield return new WaitForSeconds (0);
		
	}
	
	public void CheckPhase(int id)
	{
		switch (id)
		{
		case 1:
			StartCoroutine("PunchOfDeath");
			
			break;
		case 2:
			crashed = false; 
			
			Vector3 newpos = Vector3.MoveTowards (BossPhasePoint.transform.position, PhasePoints[1].transform.position, 5 * Time.deltaTime);
			BossPhasePoint.transform.position = newpos;
			
			//camera follow
			newpos.z = cameraPos.z;
			Camera.main.transform.position = newpos;
			
			// MoveTowards puts the point exactly on the target once it is within one step, so this
			// test passes on arrival.
			if (BossPhasePoint.transform.position == PhasePoints[1].transform.position)
			{
				foreach (GameObject d in doors)
				{
					d.GetComponent<AnchorAlignScript>().Align();
				}
				
				// Clearing isOpen stops FixedUpdate from calling CheckPhase(2) again after
				// arrival.
				isOpen = false;
			}

			break;
		case 3:
			break;
		default:
			break;
		}
	}
	
	
	
	private void Activate ()
	{
		// Overlapping triggers are counted. For example, with triggerLimit 2, the first Activate
		// leaves the count at 1 and does nothing, and the second reaches 2 and starts the
		// operation.
		triggerCount++;
		
		if (triggerCount >= triggerLimit) 
		{
			StartOperation();
		}
		
	}
	
	private void Deactivate ()
	{
		triggerCount--;
		
		if(triggerCount < triggerLimit) 
		{
			StopOperation();
		}
	}
	
	private void StartOperation()
	{
		// After the first StartOperation gets past this check, a one-use object ignores every
		// later start and stop, so its state stays frozen.
		if (isOneUseOnly && activationCount > 0)
		{
			return;
		}
		
		// Toggles away from the default state. An object closed by default opens, and one open by
		// default closes.
		if (!isOpenByDefault && !isOpen) 
		{
			Open();
		} 
		
		if (isOpenByDefault && isOpen)
		{
			Close();
		}

		activationCount += 1;
		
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
	
	private void Open()
	{	
		isOpen = true;
		// Each opening advances phase by one.
		phase++;
	}
	
	private void Close()
	{
		isOpen = false;
	}
	
	
	private void PlaySound (AudioClip clip)
	{
	}
}
