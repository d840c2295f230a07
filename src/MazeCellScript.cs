/*
 * Places wall pieces round one maze cell at the child markers Top, Right, Bottom and Left, which
 * Start looks up by name.
 */
using UnityEngine;

public class MazeCellScript : MonoBehaviour {

	public GameObject wallPiece;

	private GameObject top;
	private GameObject bottom;
	private GameObject left;
	private GameObject right;
	private GameObject center;

	void Start () {
		top = transform.Find ("Top").gameObject;
		bottom = transform.Find ("Bottom").gameObject;
		left = transform.Find ("Left").gameObject;
		right = transform.Find ("Right").gameObject;
		center = transform.Find ("Center").gameObject;
	}

	void Update () {
		
	}

	/// <summary>
	/// walls is read clockwise from the top: [0] top, [1] right, [2] bottom, [3] left. The markers
	/// must already be cached by Start; the creator sends this message a tenth of a second after
	/// building the grid.
	/// </summary>
	void WallUp (bool[] walls) {
		if (walls [0]) {
			Instantiate (wallPiece, top.transform.position, top.transform.rotation);
		}
		if (walls [1]) {
			Instantiate (wallPiece, right.transform.position, right.transform.rotation);
		}
		if (walls [2]) {
			Instantiate (wallPiece, bottom.transform.position, bottom.transform.rotation);
		}
		if (walls [3]) {
			Instantiate (wallPiece, left.transform.position, left.transform.rotation);
		}
	}
}
