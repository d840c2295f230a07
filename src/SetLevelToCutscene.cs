/*
 * On Start, unless forest_02 is unlocked or DevMode is 1, points the attached MenuScript at
 * forest_00 and sets the current world to forest.
 */
using UnityEngine;

public class SetLevelToCutscene : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		bool forest02unlocked = DataStorage.IsLevelUnlocked ("forest_02") || PlayerPrefs.GetInt ("DevMode") == 1;
		if (!forest02unlocked) {
			MenuScript menuScript = GetComponent<MenuScript> ();
			menuScript.levelNameToLoad = "forest_00";
			LevelManagerScript.currentWorldName = "forest";
		}
	
	}

}
