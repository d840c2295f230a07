/*
 * Tracks the reward keys shared by child chests. Play begins with three keys and each opened chest
 * spends one. RefreshState updates the count text and, at zero keys, shows the forward button,
 * plus the add-keys button when chests outnumber all keys granted.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Video;

public class RewardParentScript : MonoBehaviour {

	int keyCount;
	int allKeysCount;
	int chestCount;
	
	public Text keyCountText;
	
	public GameObject forwardButton;
	public GameObject addKeysButton;
	// Use this for initialization
	void Start () {
		GetComponent <Canvas>().worldCamera = GameObject.FindWithTag ("MainCamera").GetComponent <Camera>();
		SetStartingKeyCount ();
		RefreshState ();
	}
	
	void SetStartingKeyCount () {
		keyCount = 3;
		allKeysCount = keyCount;
	}
	
	public void RegisterChest () {
		chestCount++;
	}
	
	void RefreshState () {
		keyCountText.text = keyCount.ToString () + " x";
		if (keyCount == 0) {
			forwardButton.SetActive (true);
			// For example, five chests with three keys granted shows the add-keys button; AddKeys
			// then grants three more.
			if (chestCount > allKeysCount) {
				addKeysButton.SetActive (true);
			}
		}
	}
	
	public bool SpendKey () {
		if (keyCount > 0) {
			keyCount--;
			RefreshState ();
			return true;
		} else {
			return false;
		}
	}
	
	public void AddKeys () {
		int addition = 3;
		keyCount += addition;
		allKeysCount += addition;
		RefreshState ();
	}
}
