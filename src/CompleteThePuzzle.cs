/*
 * Handles the end of a puzzle. On Start, if no pieces are left, it shows the finished picture at
 * once. PuzzleFinished records the completion, reports it, plays a fanfare and then reveals the
 * picture. Both paths end in SetUpUIForFinish, which hides the crystal, generator and exit
 * controls and shows every other listed button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class CompleteThePuzzle : MonoBehaviour 
{
    public GameObject finishedPicture;
    public Text crystalsText;
    public GameObject generator;

    public AudioClip completionFanfare;

    public float fadeInDuration;

    public Image[] slotImages;

    public Button[] buttons;

    public bool testAnim;

    private float alphaChannelSlots = 1;
    private float alphaChannelFull;

    private Image fullPictureImage;

    private float smoothness;

    private Animation finishedPuzzleAnimation;

    private AudioSource completionSounds;

    // Use this for initialization
    void Start () 
    {
        fullPictureImage = finishedPicture.GetComponentInChildren<Image>();
       
        finishedPuzzleAnimation = finishedPicture.GetComponent<Animation>();

        completionSounds = GetComponent<AudioSource>();

        smoothness = fadeInDuration * 100;

        CheckOnStartIfFinished();

    }

    void Update()
    {
        // Inspector toggle that clears itself, so a single tick runs PuzzleFinished once.
        if(testAnim)
        {
            testAnim = false;

            PuzzleFinished();
        }
    }

    void CheckOnStartIfFinished() 
    {

        GameController gameController = GetComponent<GameController>();
        // Reads piecesLeft from the GameController on this same object, so a puzzle with no pieces
        // left opens in its finished state without the fanfare.
        if (gameController.piecesLeft == 0)
        {
            finishedPuzzleAnimation.Play("PuzzleReady");
            fullPictureImage.color = Color.white;
            SetUpUIForFinish();
        }

    }

    void SetUpUIForFinish() 
    {
        for (int i = 0; i < buttons.Length; i++) 
        {
            // Matches exact object names; every other button is switched on.
            if (buttons[i].name == "Crystal Button" || buttons[i].name == "Generator Button" || buttons[i].name == "Exit Button")
            {
                buttons[i].gameObject.SetActive(false);
            }
            else 
            {
                buttons[i].gameObject.SetActive(true);
            }
        }

        generator.SetActive(false);
        crystalsText.enabled = false;
    }

    public void PuzzleFinished() 
    {
        // The key is the scene name up to its first underscore, so "castle_2" gives
        // "castle_puzzle_finished"; it is saved at once.
        PlayerPrefs.SetInt(Application.loadedLevelName.Split('_')[0] + "_puzzle_finished", 1);
        PlayerPrefs.Save();
        
        GameAnalytics.NewDesignEvent("Puzzles:PuzzleFinished:" + Application.loadedLevelName);

        completionSounds.PlayOneShot(completionFanfare);

        StartCoroutine("FadeInPicture");
    }

    void FadeInPicture()
    {
        finishedPuzzleAnimation.Play("PuzzleFinishedAnimation");
        fullPictureImage.color = Color.white;
        SetUpUIForFinish();
    }
}
