/*
 * Ends the piece-creation animation: MakeActualPieceVisible shows the newest piece on the table
 * and fires the Animator's endCreate trigger.
 */
using UnityEngine;
using UnityEngine.UI;


public class AnimPieceController : MonoBehaviour 
{
    private CreateNewPuzzlePiece createScript;
    private Transform piece;
    private Animator animPiece;
	private TrackPiecesOnTable piecesOnTable;
    public ParticleSystem smokeEffect;

    // Use this for initialization
    void Start() 
	{
        animPiece = GetComponent<Animator>();
		// Needs a scene object named GameController that carries TrackPiecesOnTable.
		piecesOnTable = GameObject.Find("GameController").GetComponent<TrackPiecesOnTable>();
    }
    
    public void MakeActualPieceVisible() 
	{
		piece = piecesOnTable.GetLastPieceAdded ();
		piece.gameObject.SetActive(true);
		animPiece.SetTrigger("endCreate");

    }

    public void StartSmokeEffect()
    {
        smokeEffect.Play();
    }
}
