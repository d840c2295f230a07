/*
 * Sets a world's puzzle button on Start and on each enable. The sprite is the finished one only
 * when no pieces are left.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleButtonScript : MonoBehaviour
{
	public Sprite puzzleFinished;
	public Sprite puzzleUnfinished;
	public GameObject shineEffect;

	Image image;

	public string worldName;
	public void Start()
	{
		UpdateImage ();
	}

	public void OnEnable()
	{
		UpdateImage ();
	}

	public void UpdateImage() {
		image = GetComponent<Image> ();
		// The shine appears only when the world has collectables and exactly 20 pieces left. It
		// then follows the Button's interactable state, so a Button component is required.
		if (DataStorage.CollectablesCollected (worldName) > 0 && DataStorage.GetNumberOfPuzzlePiecesLeft (worldName) == 20) 
		{
			if (shineEffect) {
				shineEffect.SetActive (gameObject.GetComponent<Button> ().interactable);
			}
		}
		else 
		{
			if (shineEffect) 
			{
				shineEffect.SetActive (false);
			}
		}

		if (DataStorage.GetNumberOfPuzzlePiecesLeft (worldName) == 0)
		{
			image.sprite = puzzleFinished;
		} 
		else
		{
			image.sprite = puzzleUnfinished;
		}
	}
}
