using UnityEngine;

//settings for a goo reaching the target. The goo to give the go ahead is selected via the inspector so each goo needs this script 
//added to it. The aimed for object is able to be changed to lots of different objects but is usually the target thats not 
//needed for the next part of the level 
//the collider for the level is also set via the inspector 
public class GooOnTargetScript : MonoBehaviour {
	public GameObject nextTarget;
	public bool disableColliders;
}
