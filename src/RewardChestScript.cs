/*
 * Handles one reward chest. In Start it registers with the RewardParentScript two levels up.
 * TryOpen spends a key from that script to open the chest once, fading every child image except
 * the one named Reward, which gets a random colour.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Video;

public class RewardChestScript : MonoBehaviour {
	
	RewardParentScript parentScript;
	FaderScript fader;
	
	public ParticleSystem openParticles;
	
	void Start () {
		parentScript = transform.parent.parent.GetComponent <RewardParentScript> ();
		fader = GetComponent <FaderScript> ();
		
		parentScript.RegisterChest ();
	}
	
	bool isOpen;
	
	public void TryOpen () {
		if (isOpen) return;
		if (parentScript.SpendKey ()) {
			OpenChest ();
		} else {
			DenyChest ();
		}
	}
	
	void OpenChest () {
		isOpen = true;
		Image[] images = GetComponentsInChildren <Image> ();
		for (int i = 0; i < images.Length; i++) {
			if(images[i].gameObject.name != "Reward"){
				fader.FadeOut (images[i], 1.0f);
			} else {
				images[i].color = Random.ColorHSV ();
			}
		}
	}
	
	void DenyChest () {
	}
}
