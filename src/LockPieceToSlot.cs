/*
 * Snaps a puzzle piece into its matching slot. While the piece overlaps a slot whose rightPieceID
 * equals pieceID, the trigger callbacks record that slot's position and SlotController.
 * LockWhileDragging and LockWhileRotating lock the piece only when that record says it is in
 * position. Locking snaps the piece onto the slot, shows the slot's sprite, counts a placed piece
 * in the game controller, removes the piece from the table list and destroys it after destroyDelay
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LockPieceToSlot : MonoBehaviour 
{
    public int pieceID;
    public float destroyDelay;
    public AudioClip lockSound;
    public bool locked;

    private SlotController slotControllerScript;
    private GameController gameControllerScript;
    private TrackPiecesOnTable trackPiecesOnTableScript;

    public bool isInPosition;
    private Vector3 slotPosition;
    private AudioSource pieceAudio;
    private FlashEffectOnLock flashScript;

	// Use this for initialization
	void Start () 
    {
        flashScript = transform.Find("FlashEffect").GetComponent<FlashEffectOnLock>();
        gameControllerScript = GameObject.Find("GameController").GetComponent<GameController>();
        trackPiecesOnTableScript = GameObject.Find("GameController").GetComponent<TrackPiecesOnTable>();
        pieceAudio = GetComponent<AudioSource>();
	}
	
	public bool LockWhileDragging()
    {
        if(isInPosition) {
            // rotation.z is the quaternion component, not an angle; for a turn about z alone it is
            // zero only at 0 degrees, so the piece must be upright.
            if(transform.rotation.z == 0 && !locked) {
                LockPieceInPlace();
                return true;
            }
        }

        return false;
    }

    public void LockWhileRotating()
    {
        // Skips the upright check that LockWhileDragging makes.
        if(isInPosition && !locked) {
            LockPieceInPlace();
        }
    }
    
    public void LockPieceInPlace() 
    {
        transform.position = slotPosition;
        locked = true;
        // Moves the piece to the Default layer and raises the sorting orders, keeping the halo one
        // below the piece.
        gameObject.layer = 0;
        GetComponent<Canvas>().sortingOrder = 4;
        transform.Find("Halo").GetComponent<SpriteRenderer>().sortingOrder = 3;
        pieceAudio.PlayOneShot(lockSound);
        transform.Find("FlashEffect").GetComponent<FlashEffectOnLock>().StartLockInPlaceAnimation();
        // Uses the SlotController recorded on trigger entry, which both callers guarantee by
        // checking isInPosition first.
        slotControllerScript.ShowSpriteInSlot();
        gameControllerScript.UseOnePuzzlePiece();
        trackPiecesOnTableScript.RemoveFromPieceList(gameObject.transform);
        StartCoroutine("WaitAndDestroy");
    }

    IEnumerator WaitAndDestroy() 
    {
        yield return new WaitForSeconds(destroyDelay);
        Destroy(gameObject);
    }
    
	void OnTriggerEnter2D (Collider2D col) 
	{
        if(col.tag == "Piece Slot")
        {
            int colPieceID = col.GetComponent<SlotController>().rightPieceID;
            // Slots meant for other pieces are ignored, so they neither set nor clear the record.
            if(colPieceID == pieceID) 
            {
                slotPosition = col.transform.position;
                isInPosition = true;
                slotControllerScript = col.GetComponent<SlotController>();
                
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if(col.tag == "Piece Slot")
        {
            int colPieceID = col.GetComponent<SlotController>().rightPieceID;
            if(colPieceID == pieceID) 
            {
                slotPosition = Vector3.zero;
                isInPosition = false;
                slotControllerScript = null;
            }
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "Piece Slot")
        {
            int colPieceID = col.GetComponent<SlotController>().rightPieceID;
            if(colPieceID == pieceID) 
            {
                // Refreshes the record on every physics step of the overlap, keeping slotPosition
                // current.
                slotPosition = col.transform.position;
                isInPosition = true;
                slotControllerScript = col.GetComponent<SlotController>();
            }
        }
    }
}
