/*
 * Keeps this object active only when levelName is unlocked or DevMode is 1, checking on Start and
 * on each enable.
 */
using UnityEngine;

public class SetGameObjectActiveIfLevelIsUnlocked : MonoBehaviour
{
	public string levelName;

	public void Start()
	{
		UpdateGameObject ();
	}

	public void UpdateGameObject()
	{
		if (DataStorage.IsLevelUnlocked (levelName) || PlayerPrefs.GetInt ("DevMode") == 1) {
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}
	
	public void OnEnable()
	{
		UpdateGameObject ();
	}
}
