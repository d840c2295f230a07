/*
 * Shows elderSign when this scene's collectable is stored as collected or the scene's
 * CollectableScript reports it picked up. In that case it also plays this object's Animation, if
 * one exists.
 */
using UnityEngine;

public class ShowIfCollected : MonoBehaviour {

    public GameObject elderSign;
	
	void OnEnable () {
		UpdateCollectable();

    }

	void UpdateCollectable() {
		bool wasCollected = false;
		// The leading slash matches only a root object named Collectables.
		GameObject container = GameObject.Find("/Collectables");
		CollectableScript collScript = null;
		if (container) {
			collScript = container.GetComponentInChildren<CollectableScript>();
		}
		if (collScript)
			wasCollected = collScript.CollectiblePickedUp;
		bool alreadyCollected = DataStorage.IsCollectableCollected(Application.loadedLevelName) || wasCollected;
        elderSign.SetActive(alreadyCollected);
		if (alreadyCollected && GetComponent<Animation>())
			GetComponent<Animation>().Play();
    }

	public void PlayCrystalSound() {
        GetComponent<AudioSource>().Play();
    }
}
