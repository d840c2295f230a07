/*
 * Routes each finger on the screen to a puzzle piece: at touch start it finds pieces near the
 * finger, asks TrackPiecesOnTable for the topmost one, then reports start, move, tap and end to
 * that piece's PuzzlePieceController. Per-finger state lives in two parallel ten-slot arrays
 * indexed by fingerId modulo 10, so finger 12 uses slot 2. The piece remembers its finger in
 * touchId, and later events act only while that still matches.
 */
using UnityEngine;

public class TouchController : MonoBehaviour 
{
	public LayerMask allowTouch;
	private Collider2D[] col;
 	private PuzzlePieceController[] puzzlePiece;
    TrackPiecesOnTable piecesOnTable;
    Collider2D[] colliders;
	/// <summary>
	/// Shared by all fingers and reset whenever any finger begins or ends, so a tap is timed from
	/// the latest such event.
	/// </summary>
	private float touchTimer = 0f;
	private float touchTime = .2f;

	private float touchRadius = 1.2f;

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
		touchTimer += Time.deltaTime;
		TouchEvents();
	}

	private void MouseEvents()
	{
		if(Input.GetMouseButtonDown(0))
		{
			touchTimer = 0;
            
            colliders = Physics2D.OverlapCircleAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), touchRadius, allowTouch);
            if (colliders.Length > 0)
            {
                //orderd colliders by topmost dragged, and also replaces the current colider list with this version to keep the draw list present.
                col[0] = piecesOnTable.GetRightPieceFromList(colliders);
            }

            colliders = null;
            
            if(col[0] !=null)
			{
					puzzlePiece[0] = col[0].gameObject.GetComponent<PuzzlePieceController>();
					puzzlePiece[0].OnTouchStart(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			}
		}
		if(Input.GetMouseButtonUp(0))
		{	
			if(col[0] !=null)
			{	
				if(touchTimer <= touchTime)
				{
					puzzlePiece[0].OnTapEnd();
				}
				puzzlePiece[0].OnTouchEnd();
			}
			touchTimer = 0;
			col[0] = null;
		}
		if(Input.GetMouseButton(0))
		{
			if(col[0] !=null)
				puzzlePiece[0].OnTouchMove(Input.mousePosition);
		}
	}
	private void TouchEvents()
	{
		if(Input.touchCount>0)
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				switch(Input.GetTouch(i).phase)
				{
				case TouchPhase.Began:
					touchTimer = 0;

                    // A circle of radius touchRadius around the touch's world point, limited to
                    // the allowTouch layers.
                    colliders = Physics2D.OverlapCircleAll(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position), touchRadius, allowTouch);
                    if (colliders.Length > 0)
                    {
                        //orderd colliders by topmost dragged, and also replaces the current colider list with this version to keep the draw list present.
                        col[Input.GetTouch(i).fingerId % 10] = piecesOnTable.GetRightPieceFromList(colliders);
                    }

                    colliders = null;
					if(col[Input.GetTouch(i).fingerId%10] !=null)
					{	
							puzzlePiece[Input.GetTouch(i).fingerId%10] = col[Input.GetTouch(i).fingerId%10].gameObject.GetComponent<PuzzlePieceController>();
							// OnTouchStart gets a world point, while OnTouchMove below gets raw
							// screen pixels.
							puzzlePiece[Input.GetTouch(i).fingerId%10].OnTouchStart(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position));
							puzzlePiece[Input.GetTouch(i).fingerId%10].touchId = Input.GetTouch(i).fingerId;
					}
					break;
				// A cancelled touch leaves its slot and piece as they are.
				case TouchPhase.Canceled:
					break;
				case TouchPhase.Ended:
					
					if(col[Input.GetTouch(i).fingerId%10] !=null)
					{	
						// A later finger that grabbed the same piece overwrote touchId, so only
						// that finger ends it.
						if(puzzlePiece[Input.GetTouch(i).fingerId%10].touchId == Input.GetTouch(i).fingerId)
						{
							// A release within touchTime, 0.2 seconds, counts as a tap, and
							// OnTapEnd runs before OnTouchEnd.
							if(touchTimer <= touchTime)
							{
								puzzlePiece[Input.GetTouch(i).fingerId%10].OnTapEnd();
							}
							puzzlePiece[Input.GetTouch(i).fingerId%10].OnTouchEnd();
						}
					}
					touchTimer = 0;
					col[Input.GetTouch(i).fingerId%10] = null;
					
					break;
				case TouchPhase.Moved:
					if(col[Input.GetTouch(i).fingerId%10] !=null)
					{
						if(puzzlePiece[Input.GetTouch(i).fingerId%10].touchId == Input.GetTouch(i).fingerId)
						{
							Vector3 touchPos = new Vector3(Input.GetTouch(i).position.x,Input.GetTouch(i).position.y,0);
							puzzlePiece[Input.GetTouch(i).fingerId%10].OnTouchMove(touchPos);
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
