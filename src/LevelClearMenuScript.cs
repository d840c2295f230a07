using UnityEngine;

/// <summary>
/// On the main camera: receives "ShowMenu" from the goals and shows the level-clear menu.
/// </summary>
public class LevelClearMenuScript : MonoBehaviour {
	public GameObject levelClearMenu;

	public void ShowMenu () {
		levelClearMenu.SetActive(true);
	}
}
