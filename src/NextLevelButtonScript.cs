using UnityEngine;

public class NextLevelButtonScript : MenuScript {
	public void Awake()
	{
		//The map loads levels without setting the level statics, so read them from the loaded level
		LevelManagerScript.ParseCurrentLevelName();
		
		//Make unclickable if next levels do not exist
		if (LevelManagerScript.NextLevelName() == "space_01")
		{
			gameObject.SetActive(false);
			return;
		}
	}
	
	public override void OnLevelLoad()
	{
		// The menu button is always shown after moving to the next level.
		showMenuButton = true;
		
		//Save that you have unlocked the next level so that you can check completion of it in the map
		DataStorage.UnlockLevel(LevelManagerScript.NextLevelName());
		
		//Load NextLevelName
		levelNameToLoad = LevelManagerScript.NextLevelName();
		
		//Update the level number so you can restart at the beginning of your adventure
		//This must be done sequentially
		LevelManagerScript.currentLevelNumber++;
	}
}
