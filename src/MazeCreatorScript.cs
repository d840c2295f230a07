/*
 * Lays out a width by height grid of copies of cellTemplate, keyed as row_column. A tenth of a
 * second later it sends each cell WallUp with four random wall flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MazeCreatorScript : MonoBehaviour {

	public GameObject cellTemplate;
	GameObject[,] cells;
	public int width = 4;
	public int height = 3;
	public float delta = 5F;
	Dictionary<string, GameObject> dic;

	void Start () {
		dic = new Dictionary<string, GameObject> ();
		BuildGrid ();
		StartCoroutine ("WaitAndBuild");
	}

	private IEnumerator WaitAndBuild () {
		yield return new WaitForSeconds (0.1f);
		BuildWalls ();
	}
	
	void BuildGrid () {
		// The template itself serves as cell 0_0, so it is skipped below.
		dic.Add ("0_0",cellTemplate);

		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				if (x == 0 && y == 0) {
					continue;
				} else {
					// Columns step delta to the right and rows delta down. With delta 5, x 2 and y
					// 1, the copy sits 10 right and 5 below the template under key 1_2.
					dic.Add (y.ToString () + "_" + x.ToString (), Instantiate (cellTemplate, cellTemplate.transform.position + new Vector3 (delta * x, -delta * y), cellTemplate.transform.rotation));
				}
			}
		}
	}

	void BuildWalls () {
		for(int x = 0;x < width; x++){
			for(int y = 0; y < height; y++) {
				Debug.Log (y.ToString () + "_" + x.ToString ());
				dic [y.ToString () + "_" + x.ToString ()].SendMessage ("WallUp", RandomiseBoolArray ());
			}
		}
	}

	bool[] RandomiseBoolArray () {
		bool[] retArray = new bool[4];
		for (int i = 0; i < retArray.Length; i++) {
			// The int overload excludes 5, so each side gets a wall with a chance of 1 in 5.
			if (Random.Range (0, 5) == 0) {
				retArray [i] = true;
			} else {
				retArray [i] = false;
			}
		}

		return retArray;
	}

	// Update is called once per frame
	void Update () {

	}

	void Activate () {

	}


}
