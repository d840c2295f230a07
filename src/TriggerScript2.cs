using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pad or trigger that counts Goo and Boulder colliders inside it. It turns its targets on once at
/// least activationLimit are present and no leaf lies on it, and turns them off when either
/// condition fails.
/// </summary>
public class TriggerScript2 : MonoBehaviour {
	
	//x Script specifically for triggers and pads
	
	protected int colliderCount;
	protected bool isActivated=false;
	
	public AudioClip onSound;
	public AudioClip offSound;
	
	protected SpriteRenderer sprite;
	public GameObject onSprite;
	public GameObject offSprite;
	public Sprite onSpriteSprite;
	public Sprite offSpriteSprite;
	public GameObject glowObject;
	protected Animator anim;
	protected Animation glowAnimation;
	
	public bool controlsGears;
	protected bool isLocked=false;
	
	public GameObject[] targets = new GameObject[1];
	public int activationLimit=1;
	
	/// <summary>
	/// Holds each counted collider once, so colliderCount always equals the number of Goo and
	/// Boulder colliders entered and not yet exited.
	/// </summary>
	protected ArrayList colliders = new ArrayList();
	
	protected AudioSource aud;
	
	/// <summary>
	/// Raised by LeafEnter and lowered by LeafExit. While it is above zero the pad cannot turn on,
	/// and it turns off if it is on.
	/// </summary>
	private int leafCount;
	
	//x true = get sprites from children (OnSprite and OffSprite objects), false = use OnSpriteSprite and OffSpriteSprite to set base.sprite
	public bool getSpritesFromChildren=true;
	
	protected virtual void Start () {
		aud = GetComponent<AudioSource>();
		// A spatialBlend of 0 makes the pad sounds 2D, so their volume does not depend on camera
		// distance.
		if(aud) {
			aud.spatialBlend=0;
		}
		if(glowObject) {
			anim = glowObject.GetComponent<Animator>();
			glowAnimation = glowObject.GetComponent<Animation>();
		}
		sprite = GetComponent<SpriteRenderer>();
		if(controlsGears) {
			for(int i= 0; i<targets.Length; i++) {
				// Sent without DontRequireReceiver, so every target needs a RegisterTrigger
				// receiver when controlsGears is set.
				targets[i].SendMessage("RegisterTrigger", gameObject);
			}
		}
	}
	
	protected virtual void TriggerOn() {
		
		isActivated=true;

		//x Set the glow
		if(glowObject && glowAnimation) {
			
			glowAnimation.Play("button_ease_in");
			// 0.75 plays the ease-in at three quarters of its authored speed.
			glowAnimation["button_ease_in"].speed=0.75f;
			
		}
		
		//x Set the animator
		if(anim) {
			anim.SetTrigger("Activate");
		}
		
		//x Send messages to glow (used by booster gears)
		foreach(GameObject trg in targets) {
			if(trg != null) {
				trg.SendMessage("GlowActivate", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		//x Set the sprites
		if(getSpritesFromChildren) {
			if(offSprite != null && onSprite != null) {
				onSprite.SetActive(true);
				offSprite.SetActive(false);
			}
		}
		else if(onSpriteSprite) {
			sprite.sprite = onSpriteSprite;
		}
		//x Play the sound
		PlaySound(onSound);
		
		//x Send messages to targets
		foreach(GameObject trg in targets) {
			if(trg != null) {
				// Activate is required from every non-null target, but Deactivate in TriggerOff is
				// optional.
				trg.SendMessage("Activate");
			}
		}
		
		//x Send messages to colliders
		foreach(Collider2D col in colliders) {
			// Only Collider2D objects are ever added, so the cast is safe for every entry; each
			// goo on the pad hears the press.
			col.SendMessage("PlaySound", "ButtonPressed", SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	protected virtual void TriggerOff() {
		
		isActivated=false;
		
		//x Set the animator
		if(anim) {
			anim.SetTrigger("Deactivate");
		}
		
		//x Send messages to glow (used by booster gears)
		foreach(GameObject trg in targets) {
			if(trg != null) {
				trg.SendMessage("GlowDeactivate", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		//x Set the sprites
		if(getSpritesFromChildren) {
			if(offSprite != null && onSprite != null) {
				onSprite.SetActive(false);
				offSprite.SetActive(true);
			}
		}
		else if(offSpriteSprite) {
			sprite.sprite = offSpriteSprite;
		}
		//x Play the sound
		PlaySound(offSound);
		
		//x Set the glow
		if(glowObject && glowAnimation) {
			
			glowAnimation.Play("button_ease_out");
			
		}
		
		//x Send messages to targets
		foreach(GameObject trg in targets) {
			if(trg != null) {
				trg.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			}
		}
		
	}
	
	//x A single point through which the trigger is activated or deactivated. Allows for extensive conditions
	protected void Arbitrate() {
		// While locked, counts keep changing but the state is frozen. Unlock applies the counts
		// gathered meanwhile.
		if(isLocked)
			return;
		if(isActivated) {
			if(colliderCount<activationLimit || leafCount>0) {
				TriggerOff();
			}
		}
		// This is not an else, yet at most one switch happens per call, because turning off needs
		// the exact negation of this condition. With activationLimit 2 and one goo the pad stays
		// off; a second goo turns it on.
		if(!isActivated && colliderCount>=activationLimit && leafCount<=0) {
			TriggerOn();
		}
	}
	
	//x Trigger on collision entering
	protected virtual void OnTriggerEnter2D(Collider2D other) {
		// Only the Goo and Boulder tags are counted, but Arbitrate still runs for any collider.
		if(other.tag=="Goo" || other.tag=="Boulder") {
			if(!colliders.Contains(other)) {
				colliderCount++;
				colliders.Add(other);
			}
		}
		Arbitrate();
	}
	
	//x Trigger off on collision exiting
	protected virtual void OnTriggerExit2D(Collider2D other) {
		if(other.tag=="Goo" || other.tag=="Boulder") {
			// An exit without a matching enter changes nothing, so the count cannot fall below the
			// entries held.
			if(colliders.Contains(other)) {
				colliderCount--;
				colliders.Remove(other);
			}
		}
		Arbitrate();
	}
	
	//x Activated by PadLeaves
	public void LeafExit() {
		// If exits outnumber enters the count goes negative, and <=0 still treats that as no leaf.
		leafCount--;
		Arbitrate();
	}
	
	//x Activated by PadLeaves
	public void LeafEnter() {
		leafCount++;
		Arbitrate();
	}
	
	//x If the trigger is being activated while locked, activate it and lock it. Will be unlocked by Unlock(). Needed for self-destructing BoulderPlatform2
	protected void ActivateAndLock() {
		// Turns on regardless of counts or limit, then locks, so Arbitrate cannot turn it off
		// until Unlock.
		if(!isActivated) {
			TriggerOn();
		}
		isLocked=true;
	}
	
	//x Lock the trigger in the current position
	public void Lock() {
		isLocked=true;
	}
	
	//x Unlock the trigger from the current position and check if it needs to be moved
	public void Unlock() {
		// Re-evaluates at once, so the pad may switch straight away on unlock.
		isLocked=false;
		Arbitrate();
	}
	
	//x Play the sound
	protected void PlaySound(AudioClip sound) {
		if(!aud || !sound) {
			return;
		}
		// Replaces the clip currently playing rather than overlapping it.
		aud.clip=sound;
		aud.Play();
	}
	
	//x Send message to enable button from BouncyBuckets
	protected void EnableButton() {
		// Requires a child named PassiveGlow.
		transform.Find("PassiveGlow").gameObject.SetActive(true);
		PlaySound(offSound);
	}
}
