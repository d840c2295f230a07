/*
 * Makes a level button interactable only when the level is unlocked or DevMode is 1, and never
 * when forceInactive is set. The check runs on Awake, Start and every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetButtonActiveIfLevelIsActive : MonoBehaviour
{
	public string levelName;
	public bool forceInactive;
	public Button button;
	void Start()
	{
		ActivateIfLevelIsActive ();
	}

	void Awake()
	{
		ActivateIfLevelIsActive ();
	}

	public void OnEnable()
	{
		ActivateIfLevelIsActive ();
	}

	public void ActivateIfLevelIsActive()
	{
		bool levelActive = !forceInactive && (DataStorage.IsLevelUnlocked(levelName) || PlayerPrefs.GetInt("DevMode", 0) == 1);
		if (!button) 
		{
			button = GetComponent<Button> ();
		}
		button.interactable = levelActive;
		// A blocked button greys every child Image except those named LockImage, plus every child
		// Text.
		if (!levelActive) 
		{
			Image[] imgs = GetComponentsInChildren<Image> ();
			foreach (Image i in imgs) 
			{
				if (i.gameObject.name != "LockImage") 
				{
					i.color = Color.gray;
				}
			}
			Text[] texts = GetComponentsInChildren<Text> ();
			foreach (Text t in texts) 
			{
				t.color = Color.gray;
			}
		}
	}
}
