/*
 * A plate that counts distinct Goo colliders. When their number reaches activationLimit, it
 * recolours itself, plays onSound and sends Activate to every target and to IndicatorParent; when
 * the number falls below, it restores its colour, plays offSound and sends Deactivate.
 * IndicatorParent is sent the targets array at start.
 */
using UnityEngine;
using System.Collections;

public class TriggerScript3 : MonoBehaviour {
	public GameObject[] targets = new GameObject[1];
	int colliderCount;

	public int activationLimit = 1;
	bool isActivated;

	public Color onColour;
	Color offColour;
	public AudioClip onSound;
	public AudioClip offSound;
	SpriteRenderer sprite;
	public GameObject IndicatorParent;
	System.Collections.ArrayList colliders = new System.Collections.ArrayList();

	public bool dummy = true;

    void Start () {
		sprite = GetComponent<SpriteRenderer> ();
		offColour = sprite.color;

		IndicatorParent.SendMessage ("SetTargets", targets);
	}

	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter2D(Collider2D other) {	
		// The colliders list stops a collider from being counted twice if it enters again without
		// leaving.
		if (other.tag == "Goo" && !colliders.Contains(other)) {
			colliderCount++;
			colliders.Add (other);
		} 
		
		// The count rises one at a time, so activation happens on the goo that brings it to
		// activationLimit, and extra goos leave the plate unchanged.
		if (!isActivated && colliderCount == activationLimit) { 
			isActivated = true;
            sprite.color = onColour;
			PlaySound (onSound);
			foreach(GameObject target in targets)
				target.SendMessage ("Activate");
			IndicatorParent.SendMessage ("Activate");
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "Goo" && colliders.Contains(other)) {
			colliderCount--;
			colliders.Remove (other);
		}
		
		if (isActivated && colliderCount < activationLimit) {
			isActivated = false;
            sprite.color = offColour;
			PlaySound (offSound);
			foreach(GameObject target in targets)
				target.SendMessage ("Deactivate");
			IndicatorParent.SendMessage ("Deactivate");
		}
	}

	void PlaySound (AudioClip sound) {
		// A missing source or clip only logs an error; the state change still goes through.
		if (!GetComponent<AudioSource> () || !sound) {
			Debug.LogError ("Can't play audio, source or clip missing.");
			return;
		}
		GetComponent<AudioSource> ().clip = sound;
		GetComponent<AudioSource> ().Play ();
	}
}
