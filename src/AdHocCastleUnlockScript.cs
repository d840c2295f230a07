/*
 * Unlocks a map button when the scene starts, if the level named in unlockedAfterLevel is passed
 * or the DevMode preference is 1. It turns the button, its parent and its Text child white and
 * makes the button clickable. It also shows the Counter and Collectable children and hides the
 * Lock child.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdHocCastleUnlockScript : MonoBehaviour {
    public string unlockedAfterLevel;

	// Use this for initialization
	void Start () {
        if (DataStorage.IsLevelPassed(unlockedAfterLevel) || PlayerPrefs.GetInt("DevMode") == 1) {
            UnlockMap();
        }
    }

    private void UnlockMap() {
        Debug.Log("unlockmap");
        GetComponent<Image>().color = Color.white;
        GetComponent<Button>().interactable = true;
        transform.parent.GetComponent<Image>().color = Color.white;
        transform.Find("Text").GetComponent<Text>().color = Color.white;
        transform.Find("Counter").gameObject.SetActive(true);
        transform.Find("Collectable").gameObject.SetActive(true);
        transform.Find("Lock").gameObject.SetActive(false);
    }
}
