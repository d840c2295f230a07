/*
 * Keeps the board's pieces in draw order, with the last in the list drawn on top, alongside a list
 * of canvas sorting orders. Adding a piece gives it the next order; picking a piece moves it to
 * the end and reassigns orders by position.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrackPiecesOnTable : MonoBehaviour {

    public List<Transform> puzzlePiecesOnBoard = new List<Transform>();
    public List<int> sortOrder = new List<int>();

    private Transform lastPieceAdded;

    bool isSorted = false;

    public void AddToPieceList(Transform piece)
    {
        int next = 0;

        if(sortOrder.Count == 0){
            // Orders run 6, 8, 10 and so on, leaving each halo its own value one below.
            next = 6;
        }
        else{
            next =  sortOrder[sortOrder.Count-1] + 2;
        }

        sortOrder.Add(next);
        // The new piece is drawn on top, as GetRightPieceFromList later rewrites the orders as
        // sortOrder[k] and sortOrder[k] - 1.
        piece.GetComponent<Canvas>().sortingOrder =next;
        piece.Find("Halo").GetComponent<SpriteRenderer>().sortingOrder = next - 1;
        
        puzzlePiecesOnBoard.Add(piece);
        lastPieceAdded = piece;
    }

    public void RemoveFromPieceList(Transform piece)
    {
        
        
        // Drops the piece's current order value: removing 8 from 6, 8, 10 leaves 6, 10, and the
        // next piece gets 12.
        sortOrder.Remove(piece.GetComponent<Canvas>().sortingOrder);
            
        puzzlePiecesOnBoard.Remove(piece);
    }

    public Transform GetLastPieceAdded()
    {
        return lastPieceAdded;
    }

    public Collider2D GetRightPieceFromList(Collider2D[] colliders)
    {
        Collider2D retColider = new Collider2D();

        // Scans from the top of the draw order, so the highest touched piece wins: with A, B, C
        // and both A and B hit, B moves to the end, giving A, C, B orders 6, 8, 10.
        for(int j = puzzlePiecesOnBoard.Count - 1; j > -1; j--)
        {
            for (int i = 0; i < colliders.Length;i++ )
            {
                if(colliders[i].transform.Equals(puzzlePiecesOnBoard[j]))
                {
                    Transform child = puzzlePiecesOnBoard[j];
                    puzzlePiecesOnBoard.Remove(child);
                    puzzlePiecesOnBoard.Add(child);

                    for (int k = 0; k < puzzlePiecesOnBoard.Count; k++)
                    {
                        puzzlePiecesOnBoard[k].GetComponent<Canvas>().sortingOrder = sortOrder[k];
                        puzzlePiecesOnBoard[k].Find("Halo").GetComponent<SpriteRenderer>().sortingOrder = sortOrder[k] - 1;
                    }

                    retColider = colliders[i];
                    return retColider;
                }
            }
        }
        return retColider;
    }

   
}
