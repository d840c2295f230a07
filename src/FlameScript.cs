/*
 * A flame that leaves its default state when activated and returns to it when deactivated,
 * switching its collider, sound and particle emission together. Lighting starts a timed burn. When
 * it ends, the burn either hides a linked object or puts the flame back to its default. Touching
 * an object named IgnitionPoint sends Activate up that object's hierarchy.
 */
using UnityEngine;
using System.Collections;

public class FlameScript : MonoBehaviour {
	public bool isOneUseOnly;
	public GameObject destroyUponIgnition;
	
	private System.Collections.ArrayList flamed = new System.Collections.ArrayList();
	public ParticleSystem[] effectors = new ParticleSystem[2];
	
	public bool isLitByDefault = true;
	private bool isLit = true;

	private int activationCount = 0;
	
	public float burnTime = 5;
	// Use this for initialization
	void Start () {
		// isLit starts true, so a flame that is unlit by default has to be switched off here.
		if (!isLitByDefault) {
			LightOff ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.name == "IgnitionPoint") {
			other.SendMessageUpwards("Activate");
		} else {
			if (flamed.Contains(other)) {
				return;
			}
			if (other.gameObject.name != "Flame") {
				return;
			}
			flamed.Add(other);
		}
	}
	
	void Activate() {
		// With isOneUseOnly set, both Activate and Deactivate return early after the first
		// activation, so the flame stays in its toggled state.
		if (isOneUseOnly && activationCount > 0) {
			return;
		}
		if (!isLitByDefault && !isLit) {
			LightOn ();
		}
		if (isLitByDefault && isLit) {
			LightOff ();
		}
		activationCount++;
	}
	
	void Deactivate() {
		if (isOneUseOnly && activationCount > 0) {
			return;
		}
		if (!isLitByDefault && isLit) {
			LightOff ();
		}
		if (isLitByDefault && !isLit) {
			LightOn ();
		}
	}
	
	void LightOn () {
		this.GetComponent<Collider2D>().enabled = true;
		isLit = true;
		if (this.GetComponent<AudioSource>()) {
			this.GetComponent<AudioSource>().Play();
		}
		foreach (ParticleSystem p in effectors) {
			p.enableEmission = true;
		}
		// A burnTime of zero or less lights the flame with no timed end.
		if (burnTime > 0) {
			StartCoroutine(BurnCycle());
		}
	}
	
	void LightOff () {
		this.GetComponent<Collider2D>().enabled = false;
		isLit = false;
		foreach (ParticleSystem p in effectors) {
			p.enableEmission = false;
		}
	}
	
	IEnumerator BurnCycle () {
		yield return new WaitForSeconds(burnTime);
		if (destroyUponIgnition != null) {
			//special case...
			if (destroyUponIgnition.name == "ForestBurningBush") {
				// For this named object the parent's sprite and colliders are switched off along
				// with this flame, rather than deactivating the linked object.
				transform.parent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
				transform.parent.gameObject.GetComponent<Collider2D>().enabled = false;
				transform.parent.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
				this.gameObject.SetActive(false);

			} else {
				destroyUponIgnition.SetActive(false);
			}
		} else {
			Deactivate();
		}
	}
	
	
}
