/*
 * On Awake, shows levels passed out of the total for worldName as text, such as "7/20".
 */
using UnityEngine;

public class LevelCounterScript : MonoBehaviour
{

	public string worldName;
	public int totalLevels = 20;

	// Use this for initialization
	void Awake ()
	{
		int levelsPassed = DataStorage.LevelsPassed(worldName);
		TextMesh tm = GetComponent<TextMesh>();
		tm.text = levelsPassed + "/" + totalLevels; 
	}
}
