/*
 * Fades a sprite or UI image to transparent over duration seconds, keeping its RGB, through a
 * per-frame coroutine run on this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FaderScript : MonoBehaviour {

	//Used to fade the sprites.
	public void FadeOut (SpriteRenderer rend, float duration) {

		StartCoroutine (Fade (rend, duration));

	}

	//Used to fade the UI Image
	public void FadeOut (Image rend, float duration) {

		StartCoroutine (Fade (rend, duration));

	}

	IEnumerator Fade(Image rend, float duration) {
		float t = 0f;
		Color startColour = rend.color;
		Color endColour = new Color (startColour.r, startColour.g, startColour.b, 0f);
		while (t < 1f) {
			// t grows by the frame's share of duration: with duration 2 and 0.02 s frames it adds
			// 0.01, so the fade takes about 100 frames, and Lerp clamps any overshoot to alpha 0.
			t += Time.deltaTime/duration;
			rend.color = Color.Lerp (startColour, endColour, t);
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator Fade(SpriteRenderer rend, float duration) {
		float t = 0f;
		Color startColour = rend.color;
		Color endColour = new Color (startColour.r, startColour.g, startColour.b, 0f);
		while (t < 1f) {
			t += Time.deltaTime/duration;
			rend.color = Color.Lerp (startColour, endColour, t);
			yield return new WaitForEndOfFrame ();
		}
	}
}
