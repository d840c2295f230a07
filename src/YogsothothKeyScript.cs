/*
 * A key that a "Goo" object can carry. On touching a goo whose DistanceJoint2D is free, the joint
 * is attached to the key, the key is moved just below the goo and its trigger radius grows. It
 * cannot be picked again until Reset. Each target it then touches is deactivated, and when the
 * last one is gone the key hides, disables its collider and sends "Unlocked" upward.
 */
using UnityEngine;
using System.Collections;

public class YogsothothKeyScript : MonoBehaviour {
	public GameObject[] targets = new GameObject[4];
	private ArrayList targetList;
	public AudioClip pickupSound;
	public AudioClip unlockSound;
	private bool canBePicked = true;

	private GameObject originalParent;
	private CircleCollider2D circ;
	private float origRadius = 2.0f;
	private float origZ;

	// Use this for initialization
	void Start () {
		targetList = new ArrayList (targets);
		circ = GetComponent<CircleCollider2D>();
		origZ = transform.position.z;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Goo" && canBePicked) {
			DistanceJoint2D newDJ = other.GetComponent<DistanceJoint2D>();
			// A goo whose joint already holds a body cannot take the key.
			if (newDJ.connectedBody != null) {
				return;
			}
			newDJ.connectedBody = GetComponent<Rigidbody2D>();
			GetComponent<Rigidbody2D>().fixedAngle = false;
			newDJ.enabled = true;
			// Placed 0.7 below the goo and 2 units nearer on z than its starting depth.
			transform.position = new Vector3(other.transform.position.x, other.transform.position.y - 0.7f, origZ -2.0f);
			circ.radius = 2.5f;
			PlaySound (pickupSound);
			canBePicked = false;
		}
		if (targetList.Contains(other.gameObject)) {
			targetList.Remove(other.gameObject);
			other.gameObject.SetActive(false);
			PlaySound(unlockSound);
			if (targetList.Count <= 0) {
				GetComponent<SpriteRenderer>().enabled = false;
				GetComponent<Collider2D>().enabled = false;
				SendMessageUpwards("Unlocked");
			}
		}

	}

	void Reset () {
		//rotation/translation
		transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		GetComponent<Rigidbody2D>().fixedAngle = true;
		CircleCollider2D circle = GetComponent<CircleCollider2D>();
		circle.radius = origRadius;
		circle.offset = new Vector2 (0, 0);
		canBePicked = true;
	}
	void PlaySound (AudioClip sound) {
		if (!GetComponent<AudioSource>() || !sound) {
			Debug.LogError("Can't play audio, source or clip missing.");
			return;
		}
		GetComponent<AudioSource>().clip = sound;
		GetComponent<AudioSource>().Play();
	}
}
