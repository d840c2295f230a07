/*
 * Tracks crystals and remaining puzzle pieces for the current world, which is named by the part of
 * the scene name before the first underscore. Start loads the saved counts, works out how many
 * crystals are available, shows that many objects from the crystal pool and counts them up on
 * screen before enabling the generation buttons. Each placed piece lowers piecesLeft and raises
 * crystalsUsed, and OnDisable writes both back to storage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public Text crystalsText; // Text in the bottom frame that shows the number of crystals left
    public AudioClip addCrystalsAudio;
    public Transform crystalPool;
    public Button[] generationButtons;
    public int crystalsLeft;
    public int piecesLeft;
    public bool debugMode;
    public GameObject restartButton;

    private int defaultPuzzlePieceAmount = 20;
    private CompleteThePuzzle completeThePuzzleScript;
    private AudioSource crystalAddedSound;
    private GameObject mainCamera;
    private int crystalsUsed;
    private string worldName;

	void Start () 
    {
        // A scene named "Forest_2" gives "Forest"; a name with no underscore is used whole.
        worldName = Application.loadedLevelName.Split('_')[0];

        crystalsUsed = DataStorage.GetNumberOfUsedCollectables(worldName);

        piecesLeft = DataStorage.GetNumberOfPuzzlePiecesLeft(worldName);

        if(PlayerPrefs.GetInt("DevMode", 0) == 0)
        {
            // Collected crystals are capped at 20 before spent ones are subtracted: 25 collected
            // and 6 used gives 20 - 6 = 14.
            crystalsLeft = Mathf.Clamp(DataStorage.CollectablesCollected(worldName), 0, 20) - crystalsUsed;
        } 
        else
        {
            // Dev mode ignores collection progress, grants all 20 minus those already used and
            // shows the restart button.
            crystalsLeft = 20 - crystalsUsed;
            restartButton.SetActive(true);
        }
        
        crystalAddedSound = GetComponent<AudioSource>();
        completeThePuzzleScript = GetComponent<CompleteThePuzzle>();

        SetUpCrystalPool();

        StartCoroutine("AddCollectedCrystals");
	}

    void SetUpCrystalPool() 
    {
        // The pool must have at least crystalsLeft children.
        for(int i = 0; i < crystalsLeft; i++) {
            crystalPool.GetChild(i).gameObject.SetActive(true);
        }
    }
	
	IEnumerator AddCollectedCrystals() 
    {
        // With no pieces left, nothing is counted and the buttons are left as they are.
        if(piecesLeft > 0) 
        {
            int shownCrystalAmount = 0;
            yield return new WaitForSeconds(0.5f);
            // Counts up one crystal every 0.05 s with a sound, so 14 crystals take about 0.7 s
            // after the half-second wait.
            for(int i = 0; i < crystalsLeft; i++) 
            {
                crystalAddedSound.Play();
                shownCrystalAmount += 1;
                
                crystalsText.text = shownCrystalAmount.ToString();

                yield return new WaitForSeconds(0.05f);
            }

            if(crystalsLeft > 0) {
                foreach(Button button in generationButtons) {
                    button.interactable = true;
                }   
            }
            
        }
    }

    public bool IsNewPieceAllowed()
    {
        if(crystalsLeft > 0 && piecesLeft > 0)
        {
            return true;
        }

        return false;
    }

    public void DisableGenerationButtons() 
    {
        foreach(Button button in generationButtons) {
            button.interactable = false;
        }
    }

    public void UseOneCrystal()
    {
        Destroy(crystalPool.GetChild(0).gameObject);
        crystalsLeft--;
        crystalsText.text = crystalsLeft.ToString();
    }

    public void UseOnePuzzlePiece() 
    {
        piecesLeft -= 1;
        crystalsUsed += 1;
        // Analytics fire only at these milestones; the value sent is pieces placed out of the
        // default 20, so 15 left sends 5.
        if(piecesLeft == 19 || piecesLeft == 15 || piecesLeft == 10 || piecesLeft == 5 || piecesLeft == 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Puzzles:PiecesPlaced:" + Application.loadedLevelName, defaultPuzzlePieceAmount - piecesLeft);
        }
        if(piecesLeft == 0) 
        {
            completeThePuzzleScript.PuzzleFinished();
        }
    }

    public void SetPiecesLeft(int pieces)
    {
        piecesLeft = pieces;
    }

    public void ResetCrystalsUsed()
    {
        crystalsUsed = 0;
    }

    private void OnDisable() 
    {
        // Runs whenever the object is disabled, including when the scene unloads, so progress is
        // saved on leaving the level.
        DataStorage.SetNumberOfPuzzlePiecesLeft(piecesLeft, worldName);
        DataStorage.SetNumberOfUsedCollectables(crystalsUsed, worldName);
    }
}
