/*
 * Writes a given world name into LevelManagerScript's static currentWorldName field.
 */
using UnityEngine;

public class SetWorldScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void SetCurrentWorld(string newWorld) 
	{
		LevelManagerScript.currentWorldName = newWorld;
	}
}
