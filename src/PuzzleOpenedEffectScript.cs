/*
 * When CheckLevel runs in a scene listed in levelNames, a coroutine disables the next-level button
 * and waits 2.5 s. It then plays this object's Animation, adds a SqueezeEffect to effectTarget,
 * moves this object under that target keeping its world position, and re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PuzzleOpenedEffectScript : MonoBehaviour
{
	public string[] levelNames;
	public GameObject effectTarget;
	public Button nextLevelButton;

	AudioSource aud;

	public void CheckLevel() {
		if (System.Array.IndexOf(levelNames, Application.loadedLevelName) >= 0) {
			StartCoroutine(AnimationDirtyer(GetComponent<Animation>()));
		}
	}

	private IEnumerator AnimationDirtyer(Animation animation)
	{
		if (nextLevelButton) {
			nextLevelButton.interactable = false;
		}
		yield return new WaitForSeconds(2.5f);
		Image[] images = animation.gameObject.GetComponentsInChildren<Image>();
		animation.Play ();
		// Child Images are marked dirty at least once and then every frame until the animation
		// stops or is disabled, so the UI redraws the animated values.
		do 
		{
			foreach (Image i in images) 
			{
				i.SetAllDirty();
			}
			yield return new WaitForEndOfFrame();
		}
		while(animation.isPlaying && animation.enabled);
		if (effectTarget) 
		{
			effectTarget.AddComponent<SqueezeEffect>();
			transform.SetParent(effectTarget.transform, true);
		}
		if (nextLevelButton) {
			nextLevelButton.interactable = true;
		}
	}

	/// <summary>
	/// Adds an AudioSource on the first call and reuses it after that.
	/// </summary>
	public void PlaySound(AudioClip clip) {
		if (aud) {
			aud.PlayOneShot (clip);
		} 
		else {
			aud = gameObject.AddComponent<AudioSource>();
			aud.PlayOneShot (clip);
		}
	}
}
