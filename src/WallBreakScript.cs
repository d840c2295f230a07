/*
 * Breaks a wall when a goo part enters it. A collider not named Handle counts if its parent is
 * SturdyGoo, StickyGoo, BouncyGoo or GooeyGoo and that kind's flag is set. Breaking plays the
 * sound, bursts every particle system under this object and disables the colliders and sprite that
 * hold it.
 */
using UnityEngine;

public class WallBreakScript : MonoBehaviour {

	ParticleSystem[] pSys;
	public int emissionCount = 30;

	public bool sturdyCanBreak;
	public bool stickyCanBreak;
	public bool bouncyCanBreak;
	public bool gooeyCanBreak;

	// Use this for initialization
	void Start () {
		pSys = transform.GetComponentsInChildren<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.name != "Handle" && other.transform.parent) {
			// && binds tighter than ||, so the last, unbracketed pair groups the same way as the
			// bracketed ones.
			if ((other.transform.parent.name == "SturdyGoo" && sturdyCanBreak) ||
                (other.transform.parent.name == "StickyGoo" && stickyCanBreak) ||
			    (other.transform.parent.name == "BouncyGoo" && bouncyCanBreak) ||
			    other.transform.parent.name == "GooeyGoo" && gooeyCanBreak) {
				Explode ();
			}
		}
	}

	void Explode () {
		if (GetComponent<AudioSource>()) {
			GetComponent<AudioSource>().Play ();
		}
		foreach (ParticleSystem p in pSys) {
			p.Emit (emissionCount);
			p.transform.parent.gameObject.GetComponent<Collider2D> ().enabled = false;
		}
		transform.parent.gameObject.GetComponent<SpriteRenderer> ().enabled = false;
		transform.parent.gameObject.GetComponent<Collider2D> ().enabled = false;
	}

}
