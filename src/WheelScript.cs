using UnityEngine;

public class WheelScript : MonoBehaviour {
	
	bool isActivated=false;
	public GameObject[] targets = new GameObject[1];
	
	void OnTriggerEnter2D(Collider2D collision) {
		// Rotation is free only while a StickyCore-layer collider is inside the trigger.
		if(collision.gameObject.layer==LayerMask.NameToLayer("StickyCore")) {
			GetComponent<Rigidbody2D>().fixedAngle=false;
		}
	}
	
	void OnTriggerExit2D(Collider2D collision) {
		if(collision.gameObject.layer==LayerMask.NameToLayer("StickyCore")) {
			GetComponent<Rigidbody2D>().fixedAngle=true;
		}
	}
	
	void Update() {
		
		//x Check if the wheel is at the vertical position, and if we still need to do so
		if(!isActivated) {
			// Fires once, when the local z angle is strictly between 175 and 185 (within 5 degrees
			// of 180). Nothing here resets it.
			if(transform.localEulerAngles.z<185)
				if(transform.localEulerAngles.z>175) {
					
					isActivated=true;
					
					foreach(GameObject tgt in targets) {
						tgt.SendMessage("Activate");
					}
				}
		}
	}
}
