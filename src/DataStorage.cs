using UnityEngine;

/// <summary>
/// Saved progress over PlayerPrefs. Levels are named "world_NN" with NN from 00 to 51. Keys:
/// "<level>_unlocked", "<level>_passed" and "<level>_collectable" hold 1 when set;
/// "last_<world>_level" holds the name of the level last loaded in that world;
/// "<world>_puzzle_pieces_left" (20 when untouched) and "<world>_used_collectables" (0 when
/// untouched) hold the puzzle progress; "last_passed_level_not_on_map" holds the level passed
/// most recently and not yet shown on the map; puzzle slot states are kept under the key given.
/// </summary>
public static class DataStorage {

	const int levelsPerWorld = 52;
	const int puzzlePieceCount = 20;
	const string lastPassedLevelKey = "last_passed_level_not_on_map";

	public static void UnlockLevel (string levelName) {
		PlayerPrefs.SetInt(levelName + "_unlocked", 1);
		PlayerPrefs.Save();
	}

	public static bool IsLevelUnlocked (string levelName) {
		return PlayerPrefs.GetInt(levelName + "_unlocked", 0) == 1;
	}

	/// <summary>
	/// Marks the level passed (and so unlocked), records its crystal when the scene's
	/// CollectableScript under "Collectables" has been picked up, and remembers the level as passed
	/// but not yet shown on the map.
	/// </summary>
	public static void PassLevel (string levelName) {
		PlayerPrefs.SetInt(levelName + "_unlocked", 1);
		PlayerPrefs.SetInt(levelName + "_passed", 1);

		GameObject collectables = GameObject.Find("Collectables");
		if (collectables) {
			CollectableScript collectableScript = collectables.GetComponentInChildren<CollectableScript>();
			if (collectableScript && collectableScript.CollectiblePickedUp) {
				PlayerPrefs.SetInt(levelName + "_collectable", 1);
			}
		}

		PlayerPrefs.SetString(lastPassedLevelKey, levelName);
		PlayerPrefs.Save();
	}

	public static bool IsLevelPassed (string levelName) {
		return PlayerPrefs.GetInt(levelName + "_passed", 0) == 1;
	}

	public static int LevelsPassed (string worldName) {
		return CountLevels(worldName, "_passed");
	}

	public static int LevelsUnlocked (string worldName) {
		return CountLevels(worldName, "_unlocked");
	}

	public static bool IsCollectableCollected (string levelName) {
		return PlayerPrefs.GetInt(levelName + "_collectable", 0) == 1;
	}

	public static int CollectablesCollected (string worldName) {
		return CountLevels(worldName, "_collectable");
	}

	static int CountLevels (string worldName, string suffix) {
		int count = 0;
		for (int i = 0; i < levelsPerWorld; i++) {
			if (PlayerPrefs.GetInt(worldName + "_" + i.ToString("D2") + suffix, 0) == 1) {
				count++;
			}
		}
		return count;
	}

	public static int GetNumberOfPuzzlePiecesLeft (string worldName) {
		return PlayerPrefs.GetInt(worldName + "_puzzle_pieces_left", puzzlePieceCount);
	}

	public static void SetNumberOfPuzzlePiecesLeft (int piecesLeft, string worldName) {
		PlayerPrefs.SetInt(worldName + "_puzzle_pieces_left", piecesLeft);
		PlayerPrefs.Save();
	}

	public static int GetNumberOfUsedCollectables (string worldName) {
		return PlayerPrefs.GetInt(worldName + "_used_collectables", 0);
	}

	public static void SetNumberOfUsedCollectables (int usedCollectables, string worldName) {
		PlayerPrefs.SetInt(worldName + "_used_collectables", usedCollectables);
		PlayerPrefs.Save();
	}

	public static int GetPuzzleSlotState (string key) {
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void SetPuzzleSlotState (string key, int state) {
		PlayerPrefs.SetInt(key, state);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Stores the level under "last_<world>_level", the world being the name up to its first '_'.
	/// </summary>
	public static void SetLastLoadedLevel (string levelName) {
		string worldName = levelName.Split('_')[0];
		PlayerPrefs.SetString("last_" + worldName + "_level", levelName);
		PlayerPrefs.Save();
	}

	public static string GetLastLevelPassedButNotOnMap () {
		return PlayerPrefs.GetString(lastPassedLevelKey, "");
	}

	public static void ClearLastLevelPassedButNotOnMap () {
		PlayerPrefs.SetString(lastPassedLevelKey, "");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes all saved progress.
	/// </summary>
	public static void ClearGameData () {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
