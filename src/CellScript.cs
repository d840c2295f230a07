/*
 * Looks up the Top, Bottom, Right and Left child walls at start, then shows or hides them from a
 * four-flag array.
 */
using UnityEngine;

public class CellScript : MonoBehaviour {
	public GameObject top;
	public GameObject bottom;
	public GameObject right;
	public GameObject left;

	// Use this for initialization
	void Start () {
		//Finding the walls.
		top = transform.Find("Top").gameObject;
		bottom = transform.Find("Bottom").gameObject;
		right = transform.Find("Right").gameObject;
		left  = transform.Find("Left").gameObject;
	}

	void Update () {
	
	}
	
	/// <summary>
	/// Index 0 is top, 1 right, 2 bottom, 3 left; a true flag hides that wall.
	/// </summary>
	void WallUp (bool[] dirs) {
		top.SetActive(!dirs[0]);
		right.SetActive(!dirs[1]);
		bottom.SetActive(!dirs[2]);
		left.SetActive(!dirs[3]);
	}
}
