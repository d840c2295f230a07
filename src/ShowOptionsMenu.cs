/*
 * Calls ShowOptionsMenu through SendMessage on every script on the main camera's GameObject.
 */
using UnityEngine;

public class ShowOptionsMenu : MonoBehaviour {

	public void OptionsMenu () {
		Camera.main.SendMessage("ShowOptionsMenu");
	}
}
