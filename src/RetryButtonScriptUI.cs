/*
 * Logs a retry design event with the time spent in the level, restores normal time scale, and
 * reloads the active scene through the bush transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class RetryButtonScriptUI : MonoBehaviour
{

	public void ReloadLevel() 
	{
		GameAnalytics.NewDesignEvent ("Levels:LevelRetry", Time.timeSinceLevelLoad);
		Time.timeScale = 1;
		LevelLoadBushAnimation.LoadLevel(SceneManager.GetActiveScene().name);

	}
}
