/*
 * Loads the forest_00 level only when forest_01 is not passed and DevMode is 0.
 */
using UnityEngine;

public class PlayButtonScript : MonoBehaviour {

	public void LoadCutscene() 
	{
		if (!DataStorage.IsLevelPassed ("forest_01") && PlayerPrefs.GetInt("DevMode") == 0) {
			LevelLoadBushAnimation.LoadLevel ("forest_00");
		}
	}
}
