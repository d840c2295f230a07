/*
 * Plays a pop-up scale animation each time the object is enabled. Its timing uses unscaled and
 * real time, so it still runs while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class PopupEffect : MonoBehaviour
{
	bool effectRunning = false;
	Vector3 originalScale;

	void OnEnable() {
		StartCoroutine (PopupEffectRoutine ());
	}

	void OnDisable() {
		// Disabling stops the routine, so its size and flag are put back here.
		if (effectRunning) {
			transform.localScale = originalScale;
			effectRunning = false;
		}
	}

	IEnumerator PopupEffectRoutine()
	{
		if (!effectRunning) {
			effectRunning = true;
			// The scale starts at half and eases toward 1.11 until it passes 1.1, then eases
			// toward 0.99 until it drops below 1. Each target overshoots its threshold so that
			// both loops can end.
			float scale = 0.5f;
			originalScale = transform.localScale;
			while (scale <= 1.1f) 
			{
				scale = Mathf.Lerp (scale, 1.11f, Time.unscaledDeltaTime * 20);
				transform.localScale = originalScale * scale;
				yield return WaitForRealSeconds(0.01f);
			}
			while (scale >= 1) 
			{
				scale = Mathf.Lerp (scale, 0.99f, Time.unscaledDeltaTime * 20);
				transform.localScale = originalScale * scale;

				yield return WaitForRealSeconds(0.01f);
			}
			// Snaps back to the exact original size, which the easing alone never reaches.
			transform.localScale = originalScale;
			effectRunning = false;
		}
	}
	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
}
