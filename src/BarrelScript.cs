/*
 * Turns a barrel into a delayed bomb. A hit from an object named SturdyGoo calls Leak, which
 * spawns leak effects, swaps in the dented sprite and starts a timer. When the timer ends, Explode
 * spawns effects, a sound object and a short-lived repulsion trigger, maybe a fire, and the
 * debris, then destroys the barrel. Before that, it sends Leak or Explode to every object tagged
 * Explosive within blastRadius, so blasts can chain. The isLeaking and isExploding flags make each
 * stage run at most once, even when it is reached again through a message.
 */
using UnityEngine;
using System.Collections;

public class BarrelScript : MonoBehaviour {

	public GameObject leakEffect;
	public GameObject explosionEffect;
    public Sprite dentedSprite;
	public float leakTime = 3;
	/// <summary>
	/// Set on the first Leak, so later hits neither restart the timer nor spawn a second set of
	/// effects.
	/// </summary>
	private bool isLeaking = false;
	private bool isExploding = false;
	public GameObject fireObject;
	public GameObject debrisObject;
	public float debrisLifetime = 2;
	public float blastRadius = 4;
	public float repulsionForce = 100;
	public float repulsionLifetime = 0.1f;
	public AudioClip explosionSound;

	/// <summary>
	/// Chooses what a neighbour in range receives: Leak, which gives it its own leakTime delay, or
	/// Explode, which blows it up at once.
	/// </summary>
	public bool leakOnImpact = true;
	
	public bool generateFire = true;

	

	void Start () {
		
	}


	void OnCollisionEnter2D(Collision2D other){
		
		if(other.gameObject.name == "SturdyGoo") {
			
			Leak();
		}
		
		
	}
	
	void Leak() {
		if(isLeaking)
			return;
		
		isLeaking = true;
		
		if(GetComponent<AudioSource>())
			GetComponent<AudioSource>().Play();

        // add the leaks
        foreach(Transform t in transform){
			
			if(t.name == "Leak"){
				
				GameObject tmpObj;
				tmpObj = Instantiate(leakEffect, t.position, t.rotation);
				// Parented to the barrel, so the leak effect moves with it and is destroyed along
				// with it.
				tmpObj.transform.parent = gameObject.transform;
				
			}
		}

        // change image
        GetComponent<SpriteRenderer>().sprite = dentedSprite;
        // Needs a child named SecondarySprite with a SpriteRenderer; without one, Find returns
        // null and this line throws.
        transform.Find("SecondarySprite").GetComponent<SpriteRenderer>().sprite = dentedSprite;

        StartCoroutine("leakTimer");
		
	}
	
	IEnumerator leakTimer(){
		yield return new WaitForSeconds(leakTime);
		
		Explode();
		
	}
	
	
	void Explode() {
		
		if(isExploding)
			return;
		
		isExploding = true;
	
		// explosion effect
        Instantiate(explosionEffect, transform.Find("ExplosionPos").gameObject.transform.position, transform.rotation);

		// sound
		GameObject soundObject = new GameObject();
		soundObject.AddComponent<AudioSource>();
		soundObject.GetComponent<AudioSource>().clip = explosionSound;
		soundObject.GetComponent<AudioSource>().volume = 0.6f;
		soundObject.GetComponent<AudioSource>().Play();
		
		// repulsion
		GameObject repulsionObject = new GameObject();
		repulsionObject.transform.position = transform.position;
		CircleCollider2D cc = repulsionObject.AddComponent<CircleCollider2D>();
		cc.radius = blastRadius;
		cc.isTrigger = true;
		SelectiveRepulsionScript srs = repulsionObject.AddComponent<SelectiveRepulsionScript>();
		srs.justAffectGoos = false;
		srs.forceMultiplier = repulsionForce;
		
		// create a fire
		GameObject tmpFireObject = null;
		if(fireObject && generateFire) {
			
			tmpFireObject = Instantiate(fireObject, transform.position, Quaternion.Euler(Vector3.zero));
		}
		
		if(tmpFireObject)
			tmpFireObject.transform.localScale = transform.localScale;
		
		CheckOtherExplosions();

		Destroy(repulsionObject, repulsionLifetime);
        GameObject tmpObj = Instantiate(debrisObject, transform.Find("ExplosionPos").gameObject.transform.position, transform.rotation);
        Destroy (tmpObj, debrisLifetime);
		
	    // Destroy only takes effect at the end of the frame, so the lines after it still run.
	    Destroy (gameObject);
		
		Destroy (soundObject, explosionSound.length);
	}
	
	
	
	void CheckOtherExplosions() {
		
		// If this barrel carries the tag too, it finds itself at distance 0, and its own guard
		// flags turn that message into a no-op.
		GameObject[] explosiveObjects = GameObject.FindGameObjectsWithTag("Explosive");
		
		foreach(GameObject expObj in explosiveObjects){
			
			// Distance uses only x and y. An offset of (3, 4) gives 5, which is outside the
			// default blastRadius of 4, so that barrel is not set off.
			Vector2 distV = new Vector2(transform.position.x - expObj.transform.position.x, transform.position.y - expObj.transform.position.y);
			
			float dist = distV.magnitude;
			
			if(dist < blastRadius) {
				
				if(leakOnImpact)
					expObj.SendMessage("Leak");
				else
					expObj.SendMessage("Explode");
					
			}
			
			
		}
	}
	
	
	
	
}
