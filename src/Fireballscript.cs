/*
 * Controls a flame projectile that is destroyed after at most five seconds and can be pushed every
 * frame along pos. It is put out when it touches an object named GooeyGoo or when its optional
 * burn timer ends. Putting it out goes through LightOff, which plays an extinguish clip unless the
 * object is starting up or marked for destruction, then destroys it. Leaving the goo can start a
 * smoulder timer.
 */
using UnityEngine;
using System.Collections;

public class Fireballscript : MonoBehaviour {
	public GameObject flameEffect;
	GameObject flame;
	GameObject flamePos;
	GameObject smoulder;
	GameObject impediment;
	GameObject igniter;
	public bool isDestroyedAfterBurntime;
	public bool isLitByDefault = true;
	public float burnTime;
	public float smoulderTime = 8f;
	public bool canBeExtinguished = true;
	public AudioClip lightingSound;
	public AudioClip extinguishSound;
	public bool useImpediment = true;
	bool isLit;
	bool startup = true;
	public bool firemove;
	int gooeyEnterCounter;
	bool canBeLit = true;
	bool wasLitBefore;
	bool isSmouldering;
	public Vector3 pos;
	bool markedForDestruction; //control object destruction when triggered by the goo
	public float forceMultiplayer;

	void Start () {
		if (isLitByDefault) {
			isLit = true;
		}
		else {
			// LightOff returns early unless isLit is true, so it is set first; startup is still
			// true here, which keeps the extinguish clip silent.
			isLit = true;
			LightOff();
		}
		startup = false;
		if (burnTime > 0) {
			StartCoroutine("BurnTimer");
		}
		Destroy(gameObject, 5f);
	}
	void Update(){
		if(firemove && gameObject != null){
			// Example: pos (3,4,0) normalizes to (0.6,0.8,0), so with forceMultiplayer 10 this
			// adds a force of (6,8) each frame. A zero pos adds no force.
			gameObject.GetComponent<Rigidbody2D>().AddForce(pos.normalized * forceMultiplayer);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.name == "GooeyGoo") {
			LightOff();
		}
	}
	void OnTriggerExit2D(Collider2D other) {
		if (!canBeExtinguished) {
			return;
		}
		if (other.gameObject.name == "GooeyGoo") {
			canBeLit = true;
		}
		if (other.gameObject.name == "GooeyGoo" && wasLitBefore) {
			Smoulder();
		}
		gooeyEnterCounter = 0;
	}

	IEnumerator BurnTimer () {
		Debug.Log ("Ollaan burntimer");
		yield return new WaitForSeconds(burnTime);
		if (isDestroyedAfterBurntime) {
			// Set before LightOff so its extinguish clip is skipped. Destroy only takes effect at
			// the end of the frame, so LightOff below still runs.
			markedForDestruction = true;
			Destroy(gameObject);
		}

		LightOff();
	}

	void LightOff () {
		if (isLit == false) {
			return;
		}
		isLit = false;

		if (GetComponent<AudioSource>() && !startup && !markedForDestruction) {
			GetComponent<AudioSource>().clip = extinguishSound;
			GetComponent<AudioSource>().Play();
		}

		//The fire gets extinguished by removing the gameobject from play.
		Destroy(gameObject);

		// These lines still run because Destroy is deferred until the end of the frame.
		if (impediment != null) {
			impediment.GetComponent<Collider2D>().enabled = false;
		}
		if (igniter != null) {
			igniter.GetComponent<Collider2D>().enabled = false;
		}
		// A coroutine started by name can only be stopped by that same name.
		StopCoroutine("BurnTimer");

	}

	void Smoulder () {
		if (smoulderTime > 0) {
			smoulder.SetActive(true);
			StartCoroutine("SmoulderTimer");
		}
	}
	void StopSmoulder () {
		smoulder.SetActive(false);
		StopCoroutine("SmoulderTimer");
	}
	/// <summary>
	/// isSmouldering is true only for smoulderTime seconds after Smoulder starts this.
	/// </summary>
	IEnumerator SmoulderTimer () {
		isSmouldering = true;
		yield return new WaitForSeconds(smoulderTime);
		isSmouldering = false;
	}

	void ObjectToIgnite (GameObject obj) {
		obj.SendMessage("Activate");
	}

	void Activate () {
	}
	
}
