/*
 * Fades the attached UI Image from transparent to opaque over half a second whenever the object is
 * enabled, and FadeOut reverses that before deactivating the object.
 */
using UnityEngine;
using System.Collections;

public class AlphaFader : MonoBehaviour {
	
	void OnEnable() {
		var img = GetComponent<UnityEngine.UI.Image>();
		img.CrossFadeAlpha(0f, 0f, true);
		img.CrossFadeAlpha(1f, 0.5f, true);
	}
	
	public void FadeOut() {
		if(gameObject.activeSelf) {
			StartCoroutine(FadeOutProcess());
		}
	}
	
	private IEnumerator FadeOutProcess() {
		var image = GetComponent<UnityEngine.UI.Image>();
		image.CrossFadeAlpha(1f, 0f, true);
		image.CrossFadeAlpha(0f, 0.5f, true);
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}
}
