/*
 * Shows one of two crystal images for the level named by the parent object, refreshed on Start and
 * again each time the object is enabled.
 */
using UnityEngine;

public class MapCrystalScript : MonoBehaviour {
	public GameObject collected;
	public GameObject notCollected;

	public void Start()
	{
		UpdateImages();
	}
	
	public void OnEnable()
	{
		UpdateImages();
	}
	
	public void UpdateImages()
	{
		// Collected wins over unlocked, and a locked level hides both images.
		if (IsCollected())
		{
			collected.SetActive(true);
			notCollected.SetActive(false);
		}
		else if (DataStorage.IsLevelUnlocked(transform.parent.name))
		{
			collected.SetActive(false);
			notCollected.SetActive(true);
		}
		else
		{
			collected.SetActive(false);
			notCollected.SetActive(false);
		}
	}
	
	private bool IsCollected()
	{
		return DataStorage.IsCollectableCollected(transform.parent.name);
	}
}
