using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebRestoreScript : MonoBehaviour {
	
	GameObject bouncyGoo;
	//x The target that this restore will, well, restore
	public GameObject targetWeb;
	float webAngle;
	public GameObject effectObject;
	ParticleSystem effectPsys;
	
	//x Make it so that the web is only restored when the spider hits the object; otherwise it will persist as the spider goes around
	bool bouncyWasAway = true;
	
	public AudioClip creationSound;

	/// <summary>
	/// Static, so a restore by any restorer blocks every restorer for 2 seconds.
	/// </summary>
	static float lastRestore;
	
	void OnTriggerStay2D(Collider2D collision) {
		
		if(collision.gameObject.tag=="Spider") {
			// If a restore happened at 10.0 s, the next one is possible only after 12.0 s.
			if(Time.time-lastRestore>2) {
				
				if(bouncyGoo==null)
					bouncyGoo = GameObject.Find("BouncyGoo");
				//x If the bouncy goo is within 2.5 units of the web restore, it will stun the bouncy goo instead of restoring the web
				if(((Vector2)(bouncyGoo.transform.position-transform.position)).magnitude < 2.5f) {
					
					// Stun is sent once per approach. The flag is re-armed only when a spider
					// stays while the goo is 2.5 units or farther away, which also restores the
					// web.
					if(bouncyWasAway){
						//x Convert the stun angle into a vector
						webAngle = targetWeb.transform.rotation.eulerAngles.z;
						Vector2 stunDirection = new Vector2(Mathf.Sin((-webAngle+90)*Mathf.Deg2Rad), Mathf.Cos((-webAngle + 90)*Mathf.Deg2Rad));
						bouncyWasAway=false;
						bouncyGoo.SendMessage("Stun", stunDirection);
					}
				}
				else {
					bouncyWasAway = true;
					CreateWeb();
				}
			}
		}
	}
		
	IEnumerator Wait() {
		yield return new WaitForSeconds(1);
		CreateWeb();
	}
		
	/// <summary>
	/// Records the time used by the 2-second gap, then re-enables the web before deactivating this
	/// restorer.
	/// </summary>
	void CreateWeb() {
		
		lastRestore=Time.time;
				
		targetWeb.SetActive(true);
		targetWeb.SendMessage("PlayCreationSound");
		transform.parent=targetWeb.transform;
		// Detached so its particles keep playing after this object is deactivated.
		effectObject.transform.parent=null;
		if(effectPsys == null) {
			effectPsys = effectObject.GetComponent<ParticleSystem>();
		}
		effectPsys.Play();
		
		gameObject.SetActive(false);
	}
	
}
