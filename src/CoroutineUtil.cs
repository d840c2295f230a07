/*
 * Yields each frame until real time, unaffected by Time.timeScale, has advanced by the given
 * seconds.
 */
using UnityEngine;

public static class CoroutineUtil  {

	public static System.Collections.IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}

}
