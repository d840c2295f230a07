/*
 * Keeps this object active only while levelName is locked and DevMode is not 1, checking on Start
 * and on each enable.
 */
using UnityEngine;

public class SetGameObjectActiveIfLevelIsLocked : MonoBehaviour
{
	public string levelName;

	public void Start()
	{
		UpdateGameObject ();
	}

	public void UpdateGameObject()
	{
		if (!DataStorage.IsLevelUnlocked (levelName) && PlayerPrefs.GetInt ("DevMode") != 1) {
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
