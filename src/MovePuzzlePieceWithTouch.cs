/*
 * Moves the object to a screen point, converted to world space by the main camera, plus an offset,
 * on the z = 0 plane.
 */
using UnityEngine;

public class MovePuzzlePieceWithTouch : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
		
	}
	

    public void MovePiece (Vector3 moveTarget, Vector3 offset) 
    {

        float xPos = Camera.main.ScreenToWorldPoint(moveTarget).x;
        float yPos = Camera.main.ScreenToWorldPoint(moveTarget).y;
        float zPos = 0.0F;
        Vector3 moveVector = new Vector3(xPos, yPos, zPos) + offset;
        
        // Drops any z value from the offset.
        moveVector = new Vector3(moveVector.x, moveVector.y, 0.0F);
        transform.position = moveVector;

    }


}
