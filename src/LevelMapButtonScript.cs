/*
 * One node of a world map of levels. On start each button reads its unlocked, passed and crystal
 * state from DataStorage and colours its dots. It also registers itself with each following level,
 * so every node knows its links in both directions. If it is the last level passed but not yet
 * shown on the map, it unlocks its followers in storage, fades in the dots towards them and then
 * refreshes and animates them. The map manager on the parent uses GetConnectedLevels and GetNumber
 * to route the player marker.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelMapButtonScript : MonoBehaviour {
	public LevelMapButtonScript[] followingLevels;
	private System.Collections.Generic.List<LevelMapButtonScript> precedingLevels;
	/// <summary>
	/// Dots are grouped path by path. With two followers and three dots each, entries 0 to 2 lead
	/// to followingLevels[0] and entries 3 to 5 lead to followingLevels[1].
	/// </summary>
	public GameObject[] dots;
	public string levelName;
	public GameObject levelNameObject;
	public GameObject crystalObject;
	public bool alwaysUnlocked;
	public bool alwaysPassed;
	public bool containsCrystal = true;
	private bool crystalCollected;
	private Button button;
	private bool levelUnlocked;
	private bool levelPassed;
	private bool lastPassedLevel;
	private LevelMapManagerScript parentScript;
	private bool stateSet;

	// Use this for initialization
	void Start () {
		button = GetComponent<Button>();
		parentScript = this.transform.parent.GetComponent<LevelMapManagerScript>();
		precedingLevels = new System.Collections.Generic.List<LevelMapButtonScript>();
		SetButtonState();
		// This call is delayed rather than run at once because a follower's Start replaces
		// precedingLevels with a new list, which would lose a precedent added before it.
		Invoke ("GiveFollowersPrecedence", Time.deltaTime);
	}

	void GiveFollowersPrecedence () {
		for (int i = 0; i < followingLevels.Length; i++) {
			if (followingLevels[i] != null) {
				followingLevels[i].SetPrecedent(this);
			}
		}
	}

	public void SetPrecedent (LevelMapButtonScript precedent) {
		if (precedingLevels == null) {
			precedingLevels = new System.Collections.Generic.List<LevelMapButtonScript>();
		}
		if (precedent != null) {
			precedingLevels.Add(precedent);
		}
	}

	/// <summary>
	/// A link between two neighbours is open when the earlier level of the pair is passed,
	/// whichever of the two is asked.
	/// </summary>
	public bool IsPathOpenTo(LevelMapButtonScript levelButton) {
		if (precedingLevels.Contains(levelButton) && levelButton.IsPassed()) {
			return true;
		}
		if (levelButton.precedingLevels.Contains(this) && levelPassed) {
			return true;
		}
		return false;
	}

	public LevelMapButtonScript[] GetConnectedLevels () {
		System.Collections.Generic.List<LevelMapButtonScript> connectedLevels = new System.Collections.Generic.List<LevelMapButtonScript>();
		for (int i = 0; i < precedingLevels.Count; i++) {
			if (precedingLevels[i] != null) {
				connectedLevels.Add (precedingLevels[i]);
			}
		}
		for (int i = 0; i < followingLevels.Length; i++) {
			if (followingLevels[i] != null) {
				connectedLevels.Add (followingLevels[i]);
			}
		}

		// Removes closed links; i is stepped back so that the element shifted into slot i is
		// checked too.
		for (int i = 0; i < connectedLevels.Count; i++) {
			if (!IsPathOpenTo(connectedLevels[i])) {
				connectedLevels.RemoveAt(i);
				i--;
			}
		}

		return connectedLevels.ToArray();
	}

	public bool IsStateSet () {
		return stateSet;
	}

	public bool IsUnlocked () {
		return levelUnlocked;
	}

	public bool IsPassed () {
		return levelPassed;
	}

	public int GetNumber () {
		int parsedNumber;
		// Reads the last two characters of the level name, so a name ending in "07" gives 7; a
		// tail that does not parse gives -1.
		if (int.TryParse(levelName.Substring(levelName.Length-2), out parsedNumber)) {
			return parsedNumber;
		}
		return -1;
	}


	//allways run this when scene is loaded
	public void SetButtonState() {
		//accepted ways of solving this:
		//1: deleting the player prefs DB
		//2: adding "DevMode" with int value 1 to player prefs. This is superior to changing the bools in inspector, as that will not set the storage results.
		//1 costs progress, 2 not. Only use this in editor mode.
		int devmode = PlayerPrefs.GetInt("DevMode");

		if (levelName.Length == 0) {
			levelName = gameObject.name;
		}

		//set level status
		levelUnlocked = DataStorage.IsLevelUnlocked(levelName);
		if (alwaysUnlocked || devmode == 1) {
			levelUnlocked = true;
		}

		//set passed status only of level is unlocked
		if (levelUnlocked) {
			levelPassed = DataStorage.IsLevelPassed(levelName);
		}
		if (alwaysPassed || devmode == 1) {
			levelPassed = true;
		}

		//if player has passed level set the crystal status
		if (levelPassed) {
			crystalCollected = DataStorage.IsCollectableCollected(levelName);
		}

		// Marks the level whose unlock animation is still pending; its dots are left uncoloured so
		// that UnlockFollowingLevels can fade them in.
		if (levelPassed && levelName == DataStorage.GetLastLevelPassedButNotOnMap()) {
			lastPassedLevel = true;
		}

		if (alwaysUnlocked) {
			levelUnlocked = true;
		}
		if (alwaysPassed) {
			levelPassed = true;
		}

		if (levelUnlocked) {
			levelNameObject.SetActive(true);
			button.interactable = true;
			if (levelPassed) {
				if (containsCrystal && crystalObject) {
					crystalObject.SetActive (true);
					if (crystalCollected && crystalObject.GetComponent<Image>() != null) {
						crystalObject.GetComponent<Image>().color = Color.white;
					}
				}
				if (!lastPassedLevel) {
					for (int i = 0; i < dots.Length; i++) {
						if (dots[i] != null) {
							dots[i].GetComponent<Image>().color = button.colors.normalColor;
						}
					}
				}
				if (!lastPassedLevel) {
					Invoke("CheckFollowerUnlocks", Time.deltaTime);
				} else {
					Invoke("UnlockFollowingLevels", Time.deltaTime);
				}
			}
		}
		stateSet = true;
	}

	/// <summary>
	/// If a follower of this passed level is still locked, it is unlocked in DataStorage and its
	/// state is read again, so a passed level does not stay followed by a locked one.
	/// </summary>
	void CheckFollowerUnlocks () {
		for (int i = 0; i < followingLevels.Length; i++) {
			if (followingLevels[i] == null) {
				continue;
			}
			if (!followingLevels[i].IsStateSet()) {
				Debug.Log ("set follower state");
				followingLevels[i].SetButtonState();
			}
			if (!followingLevels[i].IsUnlocked()) {
				Debug.Log (followingLevels[i].levelName + " unlocked as it should.");
				DataStorage.UnlockLevel(followingLevels[i].levelName);
				followingLevels[i].SetButtonState();
			}
		}
	}

	void UnlockFollowingLevels () {
		if (followingLevels.Length == 0) {
			return;
		}
		for (int i = 0; i < followingLevels.Length; i++) {
			if (followingLevels[i] != null ) {
				if (followingLevels[i].levelName.Length > 0) {
					DataStorage.UnlockLevel(followingLevels[i].levelName);
				} else {
					DataStorage.UnlockLevel (followingLevels[i].gameObject.name);
				}
			}
			DataStorage.ClearLastLevelPassedButNotOnMap();
		}
		//in sequence the dots of each path are lighted up in the same tempo. The last one lights up the next level.

		float duration = 0.5f;
		float dotDelay = 0.30f;
		// Six dots and two followers give three dots per path, starting after 0, 0.3 and 0.6 s and
		// fading over 0.5 s each; OpenFollowers runs at (3 + 1) × 0.3 = 1.2 s. Dot i of path j is
		// dots[i + j × 3]. Integer division drops any leftover dots.
		Invoke("OpenFollowers", (dots.Length / followingLevels.Length + 1) * dotDelay);
		for (int i = 0; i < dots.Length / followingLevels.Length; i++) {
			for (int j = 0; j < followingLevels.Length; j++) {
				StartCoroutine(FadeOpen(dots[i + j * (dots.Length/followingLevels.Length)], duration, i * dotDelay));
			}
		}
	}

	void OpenFollowers () {
		for (int i = 0; i < followingLevels.Length; i++) {
			if (followingLevels[i] != null) {
				followingLevels[i].SetButtonState();
				followingLevels[i].PlayAnimation();
			}
		}
	}

	public void PlayAnimation () {
		Animation anim = GetComponent<Animation>();
		if (anim) {
			anim.Play();
		}
	}
	
	/// <summary>
	/// Moves the dot from its current colour to the button's normal colour, advancing by deltaTime
	/// / fadeTime at each fixed-update wait, then asks the manager for a plop scaled by the
	/// follower count.
	/// </summary>
	IEnumerator FadeOpen(GameObject imageObject, float fadeTime, float fadeDelay) {
		yield return new WaitForSeconds(fadeDelay);
		Image imageComponent = imageObject.GetComponent<Image>();
		Color targetColour = button.colors.normalColor;
		Color startColor = imageComponent.color;
		float t = 0.0f;
		while (t < 1.0f) {
			imageComponent.color = Color.Lerp(startColor, targetColour, t);
			t += Time.deltaTime / fadeTime;
			yield return new WaitForFixedUpdate();
		}
		parentScript.PlayPlop(followingLevels.Length);
	}
	
	public void LoadLevel () {
		transform.parent.SendMessage("LevelChosen", levelName);
	}
}
