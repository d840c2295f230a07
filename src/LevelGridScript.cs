/*
 * Builds a level-select grid from a child template named "Button". Start clones the template once
 * per level and names and labels each clone with the prefix plus a two-digit number. It then turns
 * the template itself into a close button that hides the grid.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGridScript : MonoBehaviour {
	public string levelPrefix;
	public int numberOfLevels;

	private GameObject button;
	// Use this for initialization
	void Start () {
		//create a button for each level, full path levelnames "Button(Clone)" -> levelPrefix01 etc.
		button = transform.Find("Button").gameObject;
		Vector3 lastScale = Vector3.zero;
		for (int i = 0; i < numberOfLevels; i++) {
			GameObject levelButton = Instantiate(button);
			// With prefix "L", the third clone (i = 2) is named and labelled "L03".
			levelButton.name = levelPrefix + (i+1).ToString("D2");
			levelButton.transform.Find("Text").GetComponent<Text>().text = levelPrefix + (i+1).ToString("D2");
			levelButton.transform.parent = button.transform.parent;
			if (i < numberOfLevels -1) {
				lastScale = levelButton.transform.localScale;
			}
		}
		button.transform.localScale = lastScale;
		button.transform.Find("Text").GetComponent<Text>().text = "close";
		button.GetComponent<Button>().onClick.AddListener(() => {CloseContainer();});
	}

	public void CloseContainer () {
		gameObject.SetActive(false);
	}

	public void LoadLevel (GameObject button) {
		// The template is never renamed, so clicking the close button loads no scene.
		if (button.name == "Button") {
			return;
		}
		Application.LoadLevel(button.name);
	}
}
