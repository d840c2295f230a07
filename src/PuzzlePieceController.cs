/*
 * Per-piece touch handler linking the movement, pulse, halo, rotation and lock components fetched
 * in Start, with the halo taken from a child. Touch start stores the offset from the touch point
 * so later moves keep that point under the finger. Drag end tries to lock the piece and otherwise
 * plays a drop sound; tap end tries to lock it and otherwise rotates it.
 */
using UnityEngine;

public class PuzzlePieceController : MonoBehaviour 
{
    public Vector3 offset;
    
    private MovePuzzlePieceWithTouch moveScript;
    private PulseOnTouch pulseScript;
    private AddHaloOnTouch haloScript;
    private RotateOnTouch rotateScript;
    private LockPieceToSlot lockPieceScript;

    public AudioClip rotateSound;
    public AudioClip grabSound;
    public AudioClip dropSound;
    private AudioSource aud;
    

    public int touchId;
    

	// Use this for initialization
	void Start () 
    {
        moveScript = GetComponent<MovePuzzlePieceWithTouch>();
        pulseScript = GetComponent<PulseOnTouch>();
        haloScript = GetComponentInChildren<AddHaloOnTouch>();
        rotateScript = GetComponent<RotateOnTouch>();
        lockPieceScript = GetComponent<LockPieceToSlot>();
        aud = GetComponent<AudioSource>();
	}

    public void OnTouchStart(Vector3 touchPosition)
    {
        offset = transform.position - touchPosition;
        pulseScript.StartPulse();
        haloScript.StartHaloAnimation();
        aud.PlayOneShot(grabSound);
    }

    public void OnTouchMove(Vector3 movePosition)
    {
        moveScript.MovePiece(movePosition, offset);
    }

    public void OnTouchEnd()
    {
        if(!lockPieceScript.LockWhileDragging()) {
            aud.PlayOneShot(dropSound);
        }
        haloScript.StopHaloAnimation();
    }

    public void OnTapEnd()
    {
        haloScript.StopHaloAnimation();
        if(!lockPieceScript.LockWhileDragging())
        {
            rotateScript.RotatePiece();
            // Stopping first cuts off any sound still playing on this source, so rapid taps don't
            // pile up rotate sounds.
            aud.Stop();
            aud.PlayOneShot(rotateSound);   
        }
    }

}
