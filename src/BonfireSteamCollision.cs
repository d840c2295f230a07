/*
 * A short-lived trigger that is deactivated after half a second; while it lives, touching
 * ForestBonfire gives that bonfire's FlameBonfireScript to turnOffFire.
 */
using UnityEngine;

public class BonfireSteamCollision : MonoBehaviour {

	public TurnOffFire turnOffFire;
	
	void Start () {
		
		Invoke("KillMe", 0.5f);
	
	}
	
	void OnTriggerEnter2D(Collider2D other){
		
		if(other.name == "ForestBonfire") {
			
			turnOffFire.bonfireScript = other.gameObject.GetComponent<FlameBonfireScript>();
		}
		
	}
	
	void KillMe() {
		gameObject.SetActive(false);
	}
}
