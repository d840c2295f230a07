using UnityEngine;

/// <summary>
/// Plays animationName on the parent once, either on a Goo contact or after
/// requiredNumberOfActivations Activate messages.
/// </summary>
public class PlayAnimationOnEnter : MonoBehaviour {

	public string animationName;
	public bool oldMeeney = true; //So we can divide the animation with (!old) that has more options for making the character move
	public bool useCollidersInChildren;
	public int requiredNumberOfActivations;
	int activationCount;
	bool hasPlayed;
	GameObject parentObject;

	void Start () {
		// The object must have a parent.
		parentObject = transform.parent.gameObject;
	}

	void OnTriggerEnter2D (Collider2D collider) {
		if (useCollidersInChildren) {
			return;
		}
		// FifthGoo is excluded.
		if (collider.tag == "Goo" && collider.name != "FifthGoo") {
			PlayAnimation();
			hasPlayed = true;
		}
	}
	void PlayAnimation () {
		if (hasPlayed) {
			return;
		}
		if (oldMeeney) {
			parentObject.GetComponent<Animation>().Play(animationName);
		} else {
			parentObject.SendMessage("PlayMoveAnimation", animationName);
		}
		hasPlayed = true;
	}
	void Activate () { //If in parent, this is activated whenever a child of the parent is activated.
		activationCount++;
		// Uses == so the animation only fires when the count reaches the value exactly, and
		// hasPlayed blocks any repeat.
		if (activationCount == requiredNumberOfActivations) {
			PlayAnimation();
		}
	}
	void Deactivate () {
		activationCount--;
	}
}
