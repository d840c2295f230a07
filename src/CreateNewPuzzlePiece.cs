/*
 * Turns crystals into puzzle pieces. AddCrystal spends a crystal through GameController and spawns
 * an animated crystal. GiveRandomPiece spawns a piece at a random quarter turn and has
 * CreatePuzzlePieceList give it its image. It also has TrackPiecesOnTable record the piece, and
 * reveals it half a second later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CreateNewPuzzlePiece : MonoBehaviour
{
	private GameObject gameController;
	private Animator puzzlePieceCreateAnim;
	public Transform piecePrefab;
	public Transform animPiece;
	private Transform createdPiece;
	private Transform crystal;
	public Transform crystalPrefab;

	public int crystalsAdded;

	public bool creatingPieces;

	private Vector3 crystalSpawnPosition;
	// Use this for initialization
	void Start ()
	{
		gameController = GameObject.FindGameObjectWithTag ("GameController");

		puzzlePieceCreateAnim = GetComponent<Animator> ();

		crystalSpawnPosition = GameObject.Find ("Crystal Spawn Point").transform.position;

		aud = GetComponent<AudioSource>();
	}
	/// <summary>
	/// Does nothing unless GameController allows a new piece; once the last crystal is spent, the
	/// generation buttons are disabled.
	/// </summary>
	public void AddCrystal()
	{
		GameController gameCont = gameController.GetComponent<GameController>();
		if (gameCont.IsNewPieceAllowed())
		{
			gameCont.UseOneCrystal();
			if (gameCont.crystalsLeft == 0) {
				gameCont.DisableGenerationButtons();
			}
            crystal = Instantiate(crystalPrefab, crystalSpawnPosition, new Quaternion());
            crystal.GetComponent<Animator>().SetTrigger("addCrystal");
            // Counts the crystals this component has spawned.
            crystalsAdded++;
		}

	}
	
	public void GiveRandomPiece()
	{
        Quaternion randomRotation;
        randomRotation = new Quaternion();

        // The integer Range excludes its maximum, so the values 0 to 3 pick one of the four
        // rotations.
        int tempRand = UnityEngine.Random.Range(0, 4);

        switch (tempRand) {
        case 0:
            randomRotation.eulerAngles = new Vector3(0, 0, 0);
            break;
        case 1:
            randomRotation.eulerAngles = new Vector3(0, 0, 90);
            break;
        case 2:
            randomRotation.eulerAngles = new Vector3(0, 0, 180);
            break;
        case 3:
            randomRotation.eulerAngles = new Vector3(0, 0, 270);
            break;
        }

        animPiece.rotation = randomRotation;
        createdPiece = Instantiate(piecePrefab, GameObject.FindGameObjectWithTag("Respawn").transform.position, randomRotation);
        StartCoroutine(ShowPiece(createdPiece));


		// Takes the next index from the shuffled list and throws once no indices remain. It runs
		// before the 0.5 second reveal, because ShowPiece yields first.
		gameController.GetComponent<CreatePuzzlePieceList>().AddPuzzlePieceImage(createdPiece);
		gameController.GetComponent<TrackPiecesOnTable>().AddToPieceList(createdPiece);
	}

    IEnumerator ShowPiece(Transform piece)
    {
        yield return new WaitForSeconds(0.5f);
        piece.gameObject.SetActive(true);
        animPiece.GetComponent<Animator>().SetTrigger("endCreate");
    }

	//Sound Plays on Animation
	public AudioClip inputSound;
	AudioSource aud;

	public void PlayInputSound(){
		aud.PlayOneShot(inputSound);
	}

}
