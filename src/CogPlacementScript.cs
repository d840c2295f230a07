/*
 * Lets a loose gear slide along a slider joint and fixes it once the slider reaches its upper
 * limit. At that point the slider is disabled and a hinge is anchored at the marker shadow's
 * position. Secondary gears then become dynamic, the controller receives GearPlaced and placement
 * sound and particles play. Lock and Unlock swap which joint holds the gear.
 */
using UnityEngine;

[RequireComponent (typeof(SliderJoint2D))]
public class CogPlacementScript : MonoBehaviour {

	SliderJoint2D slider;
	public GameObject markerShadow;
	public AudioClip placementSound;
	HingeJoint2D hinge;
	public GameObject cogController;
	GameObject particleObject;
	ParticleSystem pSys;
	public GameObject[] secondaryGears;
	AudioSource aud;
	bool isActive = true;

	// Use this for initialization
	void Start () 
	{
		slider = GetComponent<SliderJoint2D> ();
		hinge = GetComponent<HingeJoint2D> ();
		aud = GetComponent<AudioSource> ();
		particleObject = transform.parent.Find ("Bouff").gameObject;
		// Reads only element 0, so an empty array is skipped but a null entry later in the array
		// is not.
		if (secondaryGears != null && secondaryGears.Length > 0 && secondaryGears [0] != null) {
			for (int i = 0; i < secondaryGears.Length; i++) {
				// Secondary gears stay kinematic, so forces do not move them, until placement.
				secondaryGears [i].GetComponent<Rigidbody2D> ().isKinematic = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isActive) 
		{
			if (slider.limitState == JointLimitState2D.UpperLimit) 
			{
				// Polled every frame until the limit is hit; clearing isActive makes placement run
				// only once.
				slider.enabled = false;
				isActive = false;
				hinge.connectedAnchor = markerShadow.transform.position;
				particleObject.GetComponent<ParticleSystem>().Emit(1000);
				hinge.enabled = true;
				if (secondaryGears != null && secondaryGears.Length > 0 && secondaryGears[0]!= null) {
					for (int i = 0; i < secondaryGears.Length; i++) {
						secondaryGears [i].GetComponent<Rigidbody2D> ().isKinematic = false;
					}
				}
				cogController.SendMessage("GearPlaced");
				if(markerShadow)
				{
					markerShadow.SetActive(false);
				}
				GetComponent<AudioLoopFadeScript>().Disable();
				if(placementSound)
				{
					aud.PlayOneShot(placementSound);
				}
				transform.parent.transform.Find("Shield").gameObject.SetActive(false);
			}
		}
	}

	void Lock()
	{
		slider.enabled = false;
		hinge.enabled = true;
	}

	void Unlock()
	{
		hinge.enabled = false;
		slider.enabled = true;
	}

}
