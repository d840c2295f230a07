/*
 * Drives puzzle pieces by touch: when a finger goes down it gathers pieces within touchRadius of
 * it, lets TrackPiecesOnTable choose and raise the topmost, then forwards that finger's start,
 * move, tap and end to the chosen PuzzlePieceController. Slots in the col and puzzlePiece arrays
 * are picked by fingerId modulo 10, so fingers 3 and 13 would share slot 3.
 */
using UnityEngine;

public class TouchScript : MonoBehaviour 
{

    public LayerMask allowTouch;


    /// <summary>
    /// One timer for all fingers; each Began or Ended zeroes it, and Update adds frame time.
    /// </summary>
    private float touchTimer=0f;
    private float touchTime = .2f;

    private float touchRadius = 1f;

    private Collider2D[] col;
    private PuzzlePieceController[] puzzlePiece;
    Collider2D[] colliders;
    TrackPiecesOnTable piecesOnTable;
	// Use this for initialization
	void Start () 
    {
		col = new Collider2D[10];
		puzzlePiece = new PuzzlePieceController[10];
        piecesOnTable = GameObject.FindGameObjectWithTag("GameController").GetComponent<TrackPiecesOnTable>();
	}
	
	// Update is called once per frame
	void Update () 
    {
		touchTimer+=Time.deltaTime;
        TouchEvents();
	}

    
 
    
    void TouchEvents()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                switch (Input.GetTouch(i).phase)
                {
                    case TouchPhase.Began:
                        // A second finger landing during a hold restarts the timer that the first
                        // finger's tap check reads.
                        touchTimer = 0;
                        

                        // The touch position is converted to world space for a circle test of
                        // radius 1 on the allowTouch layers.
                        colliders = Physics2D.OverlapCircleAll(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position), touchRadius, allowTouch);
                        if (colliders.Length > 0)
                        {
                            //orderd colliders by topmost dragged, and also replaces the current colider list with this version to keep the draw list present.
                            col[Input.GetTouch(i).fingerId % 10] = piecesOnTable.GetRightPieceFromList(colliders);
                        }

                        colliders = null;

                        // Only a slot holding a piece starts a drag, and the piece records which
                        // finger owns it.
                        if (col[Input.GetTouch(i).fingerId % 10] != null)
                        {
                            puzzlePiece[Input.GetTouch(i).fingerId % 10] = col[Input.GetTouch(i).fingerId % 10].gameObject.GetComponent<PuzzlePieceController>();
                            puzzlePiece[Input.GetTouch(i).fingerId % 10].OnTouchStart(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position));
                            puzzlePiece[Input.GetTouch(i).fingerId % 10].touchId = Input.GetTouch(i).fingerId;
                        }
                        break;
                    case TouchPhase.Canceled:
                        break;
                    case TouchPhase.Ended:

                        if (col[Input.GetTouch(i).fingerId % 10] != null)
                        {
                            // If another finger took this piece since, this finger's release does
                            // not end it.
                            if (puzzlePiece[Input.GetTouch(i).fingerId % 10].touchId == Input.GetTouch(i).fingerId)
                            {
                                // Within 0.2 seconds of the last Began or Ended of any finger, the
                                // release is also a tap.
                                if (touchTimer <= touchTime)
                                {
                                    puzzlePiece[Input.GetTouch(i).fingerId % 10].OnTapEnd();
                                }
                                puzzlePiece[Input.GetTouch(i).fingerId % 10].OnTouchEnd();
                            }
                        }
                        touchTimer = 0;
                        // The slot is cleared whether or not this finger still owned the piece.
                        col[Input.GetTouch(i).fingerId % 10] = null;

                        break;
                    case TouchPhase.Moved:
                        if (col[Input.GetTouch(i).fingerId % 10] != null)
                        {
                            if (puzzlePiece[Input.GetTouch(i).fingerId % 10].touchId == Input.GetTouch(i).fingerId)
                            {
                                // Screen pixels with z 0 are passed, not a world point as at touch
                                // start.
                                Vector3 touchPos = new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0);
                                puzzlePiece[Input.GetTouch(i).fingerId % 10].OnTouchMove(touchPos);
                            }
                        }
                        break;
                    case TouchPhase.Stationary:

                        break;
                }
            }
        }
    }	
}
