/*
 * On Start, runs a one-time conversion of saved progress. If no forest level is passed but some
 * are unlocked, every unlocked forest and castle level from 00 to 20 is marked passed. The
 * dec16_patched flag is then set whether or not anything was converted.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatchConversionScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		CheckPatch ();
	}
	
	/// <summary>
	/// Builds a save with forest levels 00 to 05 unlocked and the patch flag cleared, so that
	/// CheckPatch will convert it.
	/// </summary>
	void CreateTestData () {
		print ("TEST DATA");
		DataStorage.ClearGameData ();
		PlayerPrefs.SetInt ("dec16_patched", 0);
		for (int i = 0; i < 6; i++) {
			PlayerPrefs.SetInt ("forest_" + i.ToString ("D2") + "_unlocked", 1);
		}
		PlayerPrefs.Save ();
	}
	
	void CheckPatch () {
		Debug.Log ("CHECKING PATCH");
		if (PlayerPrefs.GetInt ("dec16_patched") == 1) return;
		
		if (DataStorage.LevelsPassed ("forest") == 0 && DataStorage.LevelsUnlocked ("forest") > 0) {
			Debug.Log ("PATCHING");
			for (int i = 0; i < 21; i++) {
				if (PlayerPrefs.GetInt ("forest_" + i.ToString ("D2") + "_unlocked") == 1) {
					PlayerPrefs.SetInt ("forest_" + i.ToString ("D2") + "_passed", 1);
				}
				if (PlayerPrefs.GetInt ("castle_" + i.ToString ("D2") + "_unlocked") == 1) {
					PlayerPrefs.SetInt ("castle_" + i.ToString ("D2") + "_passed", 1);
				}
			}
		}
		
		PlayerPrefs.SetInt ("dec16_patched", 1);
		PlayerPrefs.Save ();
	}
}
