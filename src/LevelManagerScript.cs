/*
 * Builds and parses scene names of the form world_NN, keeping the current world and level number
 * in static fields that NextLevelName advances.
 */
using UnityEngine;

public class LevelManagerScript : MonoBehaviour {

	public static int currentLevelNumber;
	public static string currentWorldName = string.Empty;
	
	public static string GetLevelName() {
		if(currentWorldName == string.Empty) {
			ParseCurrentLevelName();
		}
		return GetLevelName(currentWorldName, currentLevelNumber);
	}
	
	public static string GetLevelName(string world, int number) {
		return world + "_" + number.ToString("D2");
	}
	
	//Parses world and level numbers from level name
	public static void ParseCurrentLevelName() {
		ParseLevelName(Application.loadedLevelName);
	}
	
	public static void ParseLevelName(string levelName) {
		string[] split = levelName.Split(new char[] { '_' });
		if(split.Length > 1) {
			currentWorldName = split[0];
			// A part that is not a number, such as chase, leaves currentLevelNumber at 0; a name
			// without an underscore changes nothing.
			int.TryParse(split[1], out currentLevelNumber);
		}
	}

	public static string NextLevelName() {
		if(currentWorldName == string.Empty) {
			ParseCurrentLevelName();
		}
		
		if(currentWorldName == "castle" && currentLevelNumber == 21) {
			DataStorage.SetLastLoadedLevel("castle_chase");
			return "space_00"; 
		}
		
		// Past level 51 the number is set to -1, so the result is level 00 of the next world:
		// forest_51 gives castle_00. For inferno the world stays the same, giving inferno_00.
		if(currentLevelNumber + 1 > 51) {
			currentLevelNumber = -1;
			if(currentWorldName == "forest") {
				currentWorldName = "castle";
			}
			else if(currentWorldName == "castle") {
				currentWorldName = "space";
			}
			else if(currentWorldName == "space") {
				currentWorldName = "inferno";
			}
		}
		
		return currentWorldName + "_" + (currentLevelNumber + 1).ToString("D2");
	}

}
