/*
 * Breaks a wall when a goo of an enabled type that has a Rigidbody2D enters this trigger,
 * optionally only above a speed threshold. OnTriggerEnter2D filters the goo by name, asks it to
 * play a sound, remembers it for pushback, and calls Explode. With useTwoStages, the first
 * qualifying hit only dents the wall, and later hits take the full break path. The full break
 * plays the blast sound, spawns effects, may leave a web restorer, and deactivates target.
 */
using SmartLocalization;
using UnityEngine;

public class WallBreakerScript2 : MonoBehaviour {
	
	//x Script for trigger areas which will destroy the goo and, if directed to, the colliders.

	public GameObject target;
	public bool bouncyCanBreak;
	public bool gooeyCanBreak;
	public bool sturdyCanBreak;
	public bool stickyCanBreak;
	public bool meenyCanBreak;
	public AudioClip explosionSound;
	public AudioClip firstHitSound;
	public GameObject explosionEffect;
	public bool useTwoStages=false;
	bool isDented=false;
	SpriteRenderer rend;
	
	public bool requireThresholdVelocityToBreak;
	public float velocityThreshold;
	public bool targetIsWeb=false;
	public GameObject breakParticleObject;
	public GameObject hitParticleObject;
	ParticleSystem breakPsys;
	
	public GameObject breakableWallStage1;
	public GameObject breakableWallStage2;
	public GameObject breakableWallStage3;

	public bool usePushback=false;
	public float pushbackForce = 100;
	GameObject goo;
	public GameObject webRestoreEffect;
	GameObject breakingEffect1;
	GameObject breakingEffect2;
	
	public AudioClip webRestoreSound;
	AudioSource aud;
	
	void Start () {
		rend = transform.parent.GetComponent<SpriteRenderer>();
		breakingEffect1 = Resources.Load("CartoonEffects/GroundRockHit1") as GameObject;
		breakingEffect2 = Resources.Load("CartoonEffects/GroundRockHit2") as GameObject;
		aud = GetComponent<AudioSource>();
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		
		// Bodies without a Rigidbody2D are ignored, so the speed check and pushback below always
		// have a body to read.
		if(!other.GetComponent<Rigidbody2D>()) {
			return;
		}
		
		// With a threshold of 5, an entry speed of 3 is ignored entirely, so no dent happens
		// either.
		if (requireThresholdVelocityToBreak) {
			if (other.GetComponent<Rigidbody2D>().velocity.magnitude < velocityThreshold)
				return; 
		}
		
		// The name must end in Goo and start with the prefix of an enabled type; "StickyGoo"
		// breaks the wall only when stickyCanBreak is set.
		if(other.gameObject.name.EndsWith("Goo")) {
			if((gooeyCanBreak && other.gameObject.name.StartsWith("Gooey")) 
			|| (sturdyCanBreak && other.gameObject.name.StartsWith("Sturdy")) 
			|| (bouncyCanBreak && other.gameObject.name.StartsWith("Bouncy")) 
			|| (stickyCanBreak && other.gameObject.name.StartsWith("Sticky")) 
			|| (meenyCanBreak && other.gameObject.name.StartsWith("Fifth"))) {
				
				//x Play goo sound
				other.gameObject.SendMessage("PlaySound", "WallDestroyed");
				
				// goo is stored only when pushback is on, and Explode reads it only under the same
				// flag.
				if(usePushback) {
					goo = other.gameObject;
				}
				
				Explode();
			}
		}
	}
	
	void Explode() {
		
		// isDented becomes true after this branch runs, so each later hit goes to the full break.
		if(useTwoStages && !isDented) {
			
			//x Play particles. Should cause dirt-like particles to jump up from wall
			if(hitParticleObject!=null) {
				hitParticleObject.SetActive(true);
			}
			

			// Stages swap, and pushback happens, only when a stage-2 object is assigned. Pushback
			// first sends LoseTouch, then pushes the goo directly away from this object with
			// pushbackForce.
			if(breakableWallStage2!=null) {
				if(usePushback) {
					Vector2 force = goo.transform.position - transform.position;
					goo.SendMessage("LoseTouch");
					goo.GetComponent<Rigidbody2D>().AddForce(force.normalized * pushbackForce);
				}
				breakableWallStage2.SetActive(true);
				breakableWallStage1.SetActive(false);
			}
			
			// The shake and the rock-hit effect need both an AudioSource and a first-hit clip, and
			// webs never get them.
			if(aud && firstHitSound) {
				
				aud.clip = firstHitSound;
				aud.Play();
				
				if(!targetIsWeb) {
					Camera.main.GetComponent<ShakeParentScript>().Shake(1.5f);
					Instantiate(breakingEffect1, transform.position, Quaternion.Euler(0,90,transform.rotation.eulerAngles.z+90));
				}
			}
			
			isDented=true;
			
		}
		else {
			
			if(explosionSound) {
				// The blast plays on a new standalone object, which is destroyed once the clip's
				// length has passed.
				GameObject explosionAudio = new GameObject();
				explosionAudio.AddComponent<AudioSource>();
				explosionAudio.GetComponent<AudioSource>().clip = explosionSound;
				explosionAudio.GetComponent<AudioSource>().Play();
				Destroy(explosionAudio, explosionSound.length);
				
				if(!targetIsWeb) {
					Camera.main.GetComponent<ShakeParentScript>().Shake(1.5f);
					Instantiate(breakingEffect2, transform.position, Quaternion.Euler(0,0,transform.rotation.eulerAngles.z-90));
				}
			}
			
			if(explosionEffect) {
				// The clone spawns at the template's pose and is activated explicitly.
				GameObject expEff = Instantiate(explosionEffect, explosionEffect.transform.position, explosionEffect.transform.rotation);
				expEff.SetActive(true);
			}
					
			// Web restoring, the stage-3 swap and hiding target all require target; without it,
			// only the sound and effect run.
			if(target) {
				
				//x Handle webs
				if(targetIsWeb) {
					//x Create a web restorer. Each time it gets called from a web's WebRestoreScript, it restores its target
					GameObject obj = new GameObject("WebRestore");
					// The restorer is a 2-unit trigger circle placed here, carrying the web, sound
					// and effect it will use.
					obj.transform.position = transform.position;
					CircleCollider2D circCol = obj.AddComponent<CircleCollider2D>();
					obj.AddComponent<AudioSource>();
					circCol.radius=2f;
					circCol.isTrigger=true;
					WebRestoreScript wr = obj.AddComponent<WebRestoreScript>();
					wr.creationSound = webRestoreSound;
					wr.targetWeb = target;
					wr.effectObject = webRestoreEffect;
				}
				
				// The stage-3 swap needs both stage objects and also turns on breakParticleObject.
				if(breakableWallStage3!=null && breakableWallStage2!=null) {
					breakParticleObject.SetActive(true);
					breakableWallStage2.SetActive(false);
					breakableWallStage3.SetActive(true);
				}
				
				target.SetActive(false);
			}
		}
	}
	
	private void Leak() {
		
		// Leak takes the same Explode path, including the two-stage dent.
		Explode();
		
	}	
	
}
