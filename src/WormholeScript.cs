/*
 * Sends anything entering the trigger to a random child whose name ends in Vortex, using that
 * child's position as cached in Start, and stops its motion.
 */
using UnityEngine;
using System.Collections;

public class WormholeScript : MonoBehaviour {

	System.Collections.ArrayList vortexes;

	public AudioClip teleSound;
	public bool wormholdEnabled = true;
	bool canTeleport = true;
	public float teleportOffset = 2.0F;

	// Use this for initialization
	void Start () {
		vortexes = new System.Collections.ArrayList ();
		foreach(Transform child in transform) {
			if (child.name.EndsWith("Vortex")){
				vortexes.Add(child.position);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		Teleport (other.gameObject);
	}

	void Teleport (GameObject obj) {
		if (!canTeleport) {
			return;
		}
		int index = Random.Range (0, vortexes.Count);
		Vector3 dest = (Vector3)vortexes [index];
		// The object lands teleportOffset along x from the vortex (2 by default), with z 8 lower.
		// It needs a Rigidbody2D, and at least one vortex must exist.
		obj.transform.position = dest + new Vector3 (teleportOffset, 0F,-8F);
		obj.GetComponent<Rigidbody2D> ().velocity = new Vector3 (0F, 0F,0F);
		if (teleSound && GetComponent<AudioSource> ()) {
			GetComponent<AudioSource> ().clip = teleSound;
			GetComponent<AudioSource> ().Play ();
		}
	}
}
