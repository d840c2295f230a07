using UnityEngine;

public class GearDoorLimitScript : MonoBehaviour {
	
	GameObject targetDoorObject;
	AudioSource aud;
	ParticleSystem psys;

	private void Start(){
		psys = transform.Find("HitParticles").GetComponent<ParticleSystem>();
		aud = GetComponent<AudioSource>();
	}

	public void SetTargetDoorObject(GameObject targetDoor){
		targetDoorObject = targetDoor;	
	}

	//Detect if another object is triggering the door's limit behavior
	private void OnTriggerEnter2D(Collider2D other){
		//Prevent collisions from triggering puzzle unintentionally
		if(Time.timeSinceLevelLoad < 1){
			return;
		}
		
		// Only a "Stopper" whose grandparent is the object given to SetTargetDoorObject counts.
		// Before that call, no stopper matches.
		if(other.name == "Stopper" && other.transform.parent.transform.parent.gameObject == targetDoorObject){
			// The instance ID lets the parent tell which limit was hit.
			transform.parent.SendMessage("DoorLimitHit", GetInstanceID());
			// Sound and particles are optional. The hit is reported even without them.
			if(aud){
				aud.Play();
			}
			if(psys){
				psys.Play();	
			}
		}
	}
}
