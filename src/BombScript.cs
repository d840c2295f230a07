/*
 * Explodes on a hard impact or an Activate message: it pushes every Sparky-tagged body away, plays
 * a sound and an effect, then destroys itself.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {
	public AudioClip explosionSound;
	public GameObject explosionEffect;
	public float detonationThreshold = 15;
	public float forceMultiplier;
	
	private GameObject blastRadius;
	

	// Use this for initialization
	void Start () {
		blastRadius = this.transform.Find ("BlastRadius").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Explode() {
		GameObject[] sparkyList;
		GameObject tempObj;
		sparkyList = GameObject.FindGameObjectsWithTag("Sparky");
		if (sparkyList.Length > 0) {
			Vector2 tempVector;
			foreach (GameObject obj in sparkyList) {
				tempVector = new Vector2(this.transform.position.x - obj.transform.position.x, this.transform.position.y - obj.transform.position.y);

				// tempVector points from the Sparky to the bomb, so negating it pushes outward.
				// Dividing by its squared length leaves a force of forceMultiplier over distance,
				// so 10 at distance 2 gives 5.
				obj.GetComponent<Rigidbody2D>().AddForce(tempVector * -forceMultiplier *  (1f / tempVector.sqrMagnitude));
			}
		}

		//loud boom
		if (explosionSound) {
			// The sound plays from a separate object because the bomb is destroyed at the end of
			// this method, and that object is removed once the clip's length has passed.
			tempObj = new GameObject();
			tempObj.AddComponent<AudioSource>();
			tempObj.GetComponent<AudioSource>().clip = explosionSound;
			tempObj.GetComponent<AudioSource>().Play();
			Destroy(tempObj, explosionSound.length);
		}
		if (explosionEffect) {
			Instantiate(explosionEffect, this.transform.position, this.transform.rotation);
		}
		Destroy(this.gameObject);
	}

	void Activate() {
		Explode();
	}

	void OnCollisionEnter2D(Collision2D other) {
		//on impact above a certain velocity or from an explosion
		if (other.relativeVelocity.magnitude > detonationThreshold) {
			Explode();
		}
	}
}
