using UnityEngine;
using System.Collections;

public class SpaceGoalScript : MonoBehaviour {
	private int colliderCount = 0;
	public int activationLimit = 1;
	//a list that contains the colliders that have activated
	//the script.. 
	private ArrayList colliders = new ArrayList();
	private bool isActivated = false;

	public bool useIndication = false;
	public Color onColour;
	private Color offColour;
	public AudioClip onSound;
	public AudioClip offSound;

	private SpriteRenderer sprite;
	public Sprite onSprite;
	public Sprite offSprite;
	private GameObject indicatorParent;
	public GameObject glowObject;
	public GameObject[] targets = new GameObject[1];

	private Animator anim;

	// Use this for initialization
	void Start () {
		if(glowObject) {
			anim = glowObject.GetComponent<Animator>();
		}
	}
	
	// Update is called once per frame
	void Update () {	

	}

	void OnTriggerEnter2D (Collider2D other) {

		// A Boulder counts toward activation just as a goo does.
		if(other.tag == "Goo" || other.tag == "Boulder") {
			if (glowObject) {
				glowObject.SetActive (true);
			}
			if(anim) {
				anim.SetTrigger ("Activate");
			}

			//if it's a goo, add to a colliders count and a collider list so that the collider that activates the script can be stored to make sure the same goo don't accidentally
			//add to the count. Only unique goo are counted
			if(!colliders.Contains(other)) {
				colliderCount+=1;
				colliders.Add(other);
			}		
		}
		// Uses == rather than >=, so a count that jumps past the limit will not set the flag.
		if(!isActivated && colliderCount == activationLimit) {
			isActivated = true;
			PlaySound(onSound);
			foreach(GameObject trg in targets) {
				if(trg != null) {
					trg.SendMessage("Activate");
				}
			}
		}

	}

	void OnTriggerExit2D (Collider2D other) {
		if(other.tag == "Goo" || other.tag == "Boulder") {
			if(anim) {
				anim.SetTrigger ("Deactivate");
			}
			//remove the collider from the collider list if it's there and reduce the count 
			//remove the collider from the colliders array as well
			if(colliders.Contains(other)) {
				colliderCount-=1;
				colliders.Remove(other);
			}			
		}
		// Turns off again as soon as the count drops below the limit, so this goal only stays
		// active while objects remain on it.
		if(isActivated && colliderCount < activationLimit) {
			isActivated = false;
			PlaySound(offSound);
			foreach(GameObject trg in targets) {
				if(trg != null) {
					trg.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	void PlaySound(AudioClip sound) {

		if (!GetComponent<AudioSource>() || !sound) {
			Debug.LogError("Can't play audio, source or clip missing.");
			return;
		}

		GetComponent<AudioSource>().clip = sound;
		GetComponent<AudioSource>().Play();
	}

}
