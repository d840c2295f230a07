/*
 * Sets the global time scale, where 0 pauses and 1 is normal speed.
 */
using UnityEngine;

public class SetTimeScale : MonoBehaviour {
	

	public void SetScale (float scale) { 
		Time.timeScale = scale;
	}
}
