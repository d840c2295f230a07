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

        // Truncating to int means an angle like 269.99 matches no case and the tap does nothing.
        int rotation = (int)transform.rotation.eulerAngles.z;
        if (rotation == 0)
        {
            // Cycles 0 to 270 to 180 to 90 to 0, a quarter turn clockwise each tap.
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
