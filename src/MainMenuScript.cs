using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	public GameObject mainMenu;
	public Animator animator;
	public AnimateMapToCenter mapCenter;
	public GameObject optionsMenu;
	public GameObject gallery;
	
	public void Start()
	{
		mainMenu = GameObject.Find("MainMenu");
		
		if (mainMenu)
		{
			animator = mainMenu.GetComponent<Animator>();
			mapCenter = mainMenu.GetComponentInChildren<AnimateMapToCenter>();
		}
	}
	
	public bool IsMapOpen()
	{
		return mapCenter.mapOpen;
	}
	
	public void SetAnimation()
	{
		//In case something went wrong in previous scene
		if (!mainMenu)
		{
			mainMenu = GameObject.Find("MainMenu");
			animator = mainMenu.GetComponent<Animator>();
			mapCenter = mainMenu.GetComponentInChildren<AnimateMapToCenter>();
		}
		
		if (mainMenu)
		{
			optionsMenu = GameObject.Find("OptionsMenu/menu_options");
		
			//If you entered the main menu from the gallery
			if (LoadedFromGallery.loadedFromGallery)
			{
				// Cleared first so a later return to the menu opens the menu normally instead of
				// the gallery again.
				LoadedFromGallery.loadedFromGallery = false;
				Camera.main.SendMessage("ShowGallery");
			}
			//if a world has been played set the animation to open it
			else if (LevelManagerScript.currentWorldName != string.Empty)
			{
				// Replace drops every "ex" in the name, not only a leading one, so the map centers
				// on the entry named without it.
				mapCenter.SetCenter(LevelManagerScript.currentWorldName.Replace("ex", string.Empty));
				animator.SetTrigger("WorldMenu");
			}
		}
	}
}
