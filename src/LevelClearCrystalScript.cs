/*
 * Shows the level-clear crystal to match the scene's collectable. When enabled, it takes the
 * CollectableScript on the "Collectables" object or one of its children and reads two flags:
 * whether the crystal was picked up in this run, and whether it was picked up before. A fresh
 * pickup shows the animated crystal and the glow and plays this object's Animation. An earlier
 * pickup shows the static crystal and sets the animated one to half alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelClearCrystalScript : MonoBehaviour {

	public GameObject animatedCrystal;
	public GameObject staticCrystal;
	public GameObject glowObject;

	// Use this for initialization
	void OnEnable () {
		UpdateCollectable ();
	}

	/// <summary>
	/// References left unassigned fall back to the children named "Collectable",
	/// "StaticCollectable" and "Glow".
	/// </summary>
	void UpdateCollectable () {
		if (animatedCrystal == null) {
			animatedCrystal = transform.Find("Collectable").gameObject;
		}
		if (staticCrystal == null) {
			staticCrystal = transform.Find("StaticCollectable").gameObject;
		}
		if (glowObject == null) {
			glowObject = transform.Find("Glow").gameObject;
		}

		GameObject cl = GameObject.Find("Collectables");

		CollectableScript collectableScript = null;
		if (cl) {
			collectableScript = cl.GetComponentInChildren<CollectableScript>();
		}
		// With no collectable found, both flags stay false, so the animated crystal, the glow and
		// the static crystal are all hidden.
		bool pickedUp = false;

		if (collectableScript) {
			pickedUp = collectableScript.CollectiblePickedUp;
		}
		
		bool beenPickedUpBefore = false;
		if (collectableScript) {
			beenPickedUpBefore = collectableScript.WasPickedUpBefore();
		}

		if (pickedUp) {
			animatedCrystal.SetActive(true);
			glowObject.SetActive(true);
			Animation anim = GetComponent<Animation>();
			if (anim) {
				anim.Play();
			}
		} else {
			glowObject.SetActive(false);
			animatedCrystal.SetActive(false);
		}

		if (beenPickedUpBefore) {
			staticCrystal.SetActive(true);
			animatedCrystal.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		} else {
			staticCrystal.SetActive(false);
			animatedCrystal.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
		}
	}

	public void PlayCrystalSound() {
		GetComponent<AudioSource>().Play ();
	}
}
