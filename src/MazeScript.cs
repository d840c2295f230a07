using UnityEngine;
using System.Collections;

/// <summary>
/// Builds a gridHeight by gridWidth maze of cells spaced delta apart, then randomly puts up walls
/// while keeping every cell reachable from every other.
/// </summary>
public class MazeScript : MonoBehaviour {
	public GameObject cellObject;

	public int gridWidth = 4;
	public int gridHeight = 3;
	
	public int numberOfWalls = 3;

	public float delta = 5f;


	//Basic arcitecture for the grid for storing wall information
	bool[,][] grid;

	// Store the objects in the grid. New objects could be instantiated if the wall positions need changing (see: RefreshObjects())
	GameObject[,] objectGrid;


	//Use this for initialization
	IEnumerator Start () {
		//First initialize the grids
		grid = new bool[gridHeight,gridWidth][];
		objectGrid = new GameObject[gridHeight,gridWidth];

		//Then create an "empty" grid where every wall is up
		GenerateEmptyGrid();

		//Then instantiate the grid
		InstantiateGrid();

		//Then add walls
		for (int i = 0; i < numberOfWalls; i++) {
			AddWall();
		}

		//Then Refresh the objects, a frame later so the new cells have run Start
		yield return null;
		RefreshObjects();

	}

	void GenerateEmptyGrid () {
		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				// Inner sides start open and outer edges closed; e.g. in a 4x3 grid cell [0,0] has
				// only right and bottom open.
				bool[] directions = new bool[] {true,true,true,true};
				//Destroying the outer walls
				if (j == 0) {
					directions[0] = false;
				}
				if (j == gridHeight-1) {
					directions[2] = false;
				}
				if (i==0) {
					directions[3] = false;
				}
				if (i==gridWidth-1) {
					directions[1] = false;
				}

				grid[j,i] = directions;
			}
		}
	}

	void InstantiateGrid () {
		// The placed template itself becomes cell [0,0] and the other cells are copied from it at
		// offsets of delta.
		objectGrid[0,0] = cellObject;

		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				if (i==0 && j==0)
					continue;
				else {
					objectGrid[j,i] = Instantiate(cellObject, new Vector3(cellObject.transform.position.x + i*delta, cellObject.transform.position.y - j*delta), cellObject.transform.rotation);
				}
			}
		}
	}

	void RefreshObjects () {
		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				objectGrid[j,i].SendMessage("WallUp", grid[j,i]);
			}
		}
	}
	int debugCounter;
	/// <summary>
	/// Each call tries at most 100 random sides, so when no side can be closed without cutting the
	/// maze off, the wall is skipped without notice.
	/// </summary>
	void AddWall () {
		debugCounter++;
		for (int trialCounter=0; trialCounter<100; trialCounter++) {
		//Select a random row and column.
			int row = Random.Range(0,gridHeight);
			int column = Random.Range(0,gridWidth);
		//And a random direction
			int dir = Random.Range(0,4);

		//Check if that randomly selected wall is still there
			if (grid[row,column][dir]) {
				// A side is only closed if the neighbour's matching side is open too, so one
				// passage is closed at a time.
				if (CheckSynonym(row ,column, dir)) {
				//direction is free! Knock down the wall.
					grid[row,column][dir] = false;

				//Then check if there's any neighbours
				if (!CheckAccess()) {
				//If not accessible, knock the wall back up!
					grid[row,column][dir] = true;
					// Reopens the side whenever closing it left any cell unreachable.
					continue;
				}
					break; //Success, loop breaking
				}
				continue;
			}
			continue;
		}
	}

	/// <summary>
	/// True when a neighbour exists in dir and its opposite side is open; an out-of-grid cell or
	/// edge gives false.
	/// </summary>
	bool CheckSynonym (int row, int column, int dir) {
		if (row<0 || row>=gridHeight || column<0 || column>=gridWidth) {
			return false;
		}
		if (dir == 0) {//UP
			if (row == 0) {
				return false;
			} else {
				return grid[row-1,column][2];
			}
		} 
		if (dir == 1) {//RIGHT
			if (column == gridWidth-1) {
				return false;
			} else {
				return grid[row,column+1][3];
			}
		}
		if (dir == 2) {//DOWN
			if (row == gridHeight-1) {
				return false;
			} else {
				return grid[row+1,column][0];
			}
		}
		if (dir == 3) {//LEFT
			if (column == 0) {
				return false;
			} else {
				return grid[row,column-1][1];
			}
		}
		return false;
	}

	/// <summary>
	/// A flood fill from every cell must reach all cells; e.g. a 4x3 grid needs 12 cells reached
	/// from each of the 12 starts.
	/// </summary>
	bool CheckAccess () {
		int numberOfCells = gridWidth * gridHeight;
		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				if (CheckAccessToOthers(j,i) != numberOfCells) {
					return false;
				} 
			}
		}
		return true;
	}
	int CheckAccessToOthers (int row, int col) {
		ArrayList checkedCells = new ArrayList();
		// Cells are told apart by array reference, which works because each cell has its own bool
		// array.
		checkedCells.Add(grid[row,col]); 
		checkedCells = GetAdjacent(row, col, checkedCells);
		return checkedCells.Count;
	}
	/// <summary>
	/// Recursive depth-first fill through open sides; on large grids the depth can reach the number
	/// of cells.
	/// </summary>
	ArrayList GetAdjacent (int row, int col, ArrayList list) {
		bool[] cell = grid[row,col];
		if (cell[0] && CheckSynonym(row, col, 0) && !list.Contains(grid[row-1,col])) {
			list.Add(grid[row-1,col]);
			GetAdjacent(row-1,col,list);
		}
		if (cell[1] && CheckSynonym(row, col, 1) && !list.Contains(grid[row,col+1])) {
			list.Add(grid[row,col+1]);
			GetAdjacent(row,col+1,list);
		}
		if (cell[2] && CheckSynonym(row, col, 2) && !list.Contains(grid[row+1,col])) {
			list.Add(grid[row+1,col]);
			GetAdjacent(row+1,col,list);
		}
		if (cell[3] && CheckSynonym(row, col, 3) && !list.Contains(grid[row,col-1])) {
			list.Add(grid[row,col-1]);
			GetAdjacent(row,col-1,list);
		}
		return list;
	}

	void Update () {

	}
}
