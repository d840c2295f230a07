/*
 * Points the menu button at the currently loaded level, so choosing it reloads that level.
 */
using UnityEngine;

public class RetryButtonScript : MenuScript
{

	public override void OnLevelLoad() 
	{
		showMenuButton = true;
		levelNameToLoad = Application.loadedLevelName;
	}
}
