/*
 * Shows a puzzle image in this slot and, when the slot is disabled after being shown, saves that
 * state through DataStorage.
 */
using UnityEngine;
using UnityEngine.UI;
public class SlotController : MonoBehaviour
{
    public int rightPieceID;
    public bool isShown = false;

	public void ShowSpriteInSlot ()
    {
	    transform.Find("MaskImage").GetComponent<Mask>().enabled = true;
        transform.Find("MaskImage").GetComponent<Image>().enabled = true;
        transform.Find("MaskImage/PuzzleImage").GetComponent<Image>().enabled = true;
        transform.Find("MaskImage/PuzzleImage").GetComponent<Image>().color = Color.white;
        isShown = true;
    }
    void OnDisable()
    {
        if(isShown)
        {
            // The key is the slot name plus the level name up to its first underscore: slot Slot3
            // in level forest_main gives Slot3_forest.
            DataStorage.SetPuzzleSlotState(this.gameObject.name+"_"+Application.loadedLevelName.Split('_')[0],1);
        }
    }
}
