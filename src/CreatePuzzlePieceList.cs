using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class CreatePuzzlePieceList : MonoBehaviour 
{
    private List<UnityEngine.Object> pieceImages;
    private List<int> uniqueNumbers = new List<int>();
    private List<int> finishedNumbers;
    private string worldName;
    public GameObject animPiece;

	// Use this for initialization
	void Start () 
	{
        pieceImages = Resources.LoadAll("Puzzle1").ToList();
        // The first loaded asset is dropped, so index i refers to slot i+1.
        pieceImages.RemoveAt(0);
        worldName = Application.loadedLevelName.Split('_')[0];

        for (int i = 0; i < pieceImages.Count; i++)
        {
            // For example, i = 0 in world "forest" gives the key "PieceSlot1_forest".
            string key = "PieceSlot" + (i + 1) + "_" + worldName;

            int state = DataStorage.GetPuzzleSlotState(key);
            if (state == 0)
            {
                uniqueNumbers.Add(i);
            }
            else
            {
                GameObject usedPuzzleSlot = GameObject.Find("Puzzle1/PieceSlot" + (i + 1)).gameObject;
                usedPuzzleSlot.SendMessage("ShowSpriteInSlot");
            }
        }
        // Shuffle reorders the list in place and returns that same list, so finishedNumbers and
        // uniqueNumbers are one list.
        finishedNumbers = Shuffle(uniqueNumbers);
	}

	public void AddPuzzlePieceImage(Transform newPiece)
	{
		int index = finishedNumbers[0];


		// This is null if the asset at that index is not a Sprite.
		Sprite newSprite = pieceImages[index] as Sprite;

		Image metalImage;
		Image shadowImage;
		RectTransform transformCoord;

		LockPieceToSlot pieceID;
		SetPuzzlePieceImage slotScript;

		metalImage = newPiece.Find("MaskImage").GetComponent<Image>();
		shadowImage = newPiece.Find ("Shadow").GetComponent<Image>();

		pieceID = newPiece.GetComponent<LockPieceToSlot>();
		transformCoord = newPiece.Find("MaskImage/PuzzleImage").GetComponent<RectTransform>();
		slotScript = GameObject.Find ("Puzzle1/PieceSlot" + (index + 1) + "/MaskImage/PuzzleImage").GetComponent<SetPuzzlePieceImage>();

		pieceID.pieceID = index;
		// Removing the used index means no slot image is handed out twice.
		finishedNumbers.RemoveAt (0);

		metalImage.sprite = newSprite;
		metalImage.SetNativeSize ();

        shadowImage.sprite = newSprite;
        shadowImage.SetNativeSize ();

		// The piece's inner image takes the slot's offset and size, so it is placed and sized
		// exactly like its slot's image.
		transformCoord.transform.localPosition = slotScript.GetImageLocalPosition ();
		transformCoord.sizeDelta = slotScript.GetTransformSizeDelta ();

        Image animMetal;
        Image animShadow;
        RectTransform animTransformCoord;
   
        animMetal = animPiece.transform.Find("MaskImage").GetComponent<Image>();
        animShadow = animPiece.transform.Find("Shadow").GetComponent<Image>();

        animTransformCoord = animPiece.transform.Find("MaskImage/PuzzleImage").GetComponent<RectTransform>();

        animMetal.sprite = newSprite;
        animMetal.SetNativeSize();

        animShadow.sprite = newSprite;
        animShadow.SetNativeSize();

        animTransformCoord.transform.localPosition = slotScript.GetImageLocalPosition();
        animTransformCoord.sizeDelta = slotScript.GetTransformSizeDelta();
    }

    /// <summary>
    /// Fisher–Yates: each step swaps position last with a random position from 0 to last, so every
    /// order is equally likely. Lists of zero or one item come back unchanged.
    /// </summary>
    public List<int> Shuffle(List<int> list)
    { 
        int last = list.Count;
        while (last > 1)
        {
            last--;
            // The integer Range excludes its maximum, hence last + 1. For three items, last 2
            // picks from 0 to 2, then last 1 picks from 0 to 1.
            int pick = UnityEngine.Random.Range(0, last + 1);
            int tmp = list[pick];
            list[pick] = list[last];
            list[last] = tmp;
        }
        return list;
    }
}
