/*
 * Turns an unlocked piece a quarter turn through Animator triggers, from the current z angle of 0,
 * 270, 180 or 90 to the next lower one, with 90 going back to 0.
 */
using UnityEngine;

public class RotateOnTouch : MonoBehaviour 
{

    private Animator rotationAnim;
    private LockPieceToSlot lockPieceToSlot;

	// Use this for initialization
	void Start () 
    {
        rotationAnim = GetComponent<Animator>();
        lockPieceToSlot = GetComponent<LockPieceToSlot>();
		
	}

    public void RotatePiece()
    {

        if(lockPieceToSlot.locked)
        {
            return;
        }

        // Rounded, and 360 taken as 0, so an angle like 269.99 after an animation still matches.
        int rotation = Mathf.RoundToInt(transform.rotation.eulerAngles.z) % 360;
        // Any other angle, such as 45, fires no trigger.
        if (rotation == 0)
        {
            rotationAnim.SetTrigger("rotateTo270");
        }
        else if (rotation == 270)
        {
            rotationAnim.SetTrigger("rotateTo180");
        }
        else if (rotation == 180)
        {
            rotationAnim.SetTrigger("rotateTo90");
        }
        else if (rotation == 90)
        {
            rotationAnim.SetTrigger("rotateTo0");
        }
    }
}
