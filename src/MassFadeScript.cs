/*
 * Fades every listed sprite to transparent over 0.8 seconds, using the renderers cached in Start.
 */
using UnityEngine;

public class MassFadeScript : MonoBehaviour {
	public GameObject[] objectsToFade;
	
	private SpriteRenderer[] renderers;
	
	private void Start()
	{
		renderers = new SpriteRenderer[objectsToFade.Length];
		for (int i = 0; i < objectsToFade.Length; i++)
		{
			renderers[i] = objectsToFade[i].GetComponent<SpriteRenderer>();
		}
	}
	
	private System.Collections.IEnumerator FadeTo(float aValue, float aTime)
	{
		// With aTime 0.8 and 0.02 s frames, t rises 0.025 per frame.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
		{
			Color newColor = new Color(1, 1, 1, Mathf.Lerp(1f, 0f, t));
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].color = newColor;
			}
			yield return null;
		}
		// The loop may end before t reaches 1, so alpha is forced to zero here.
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].color = new Color(1, 1, 1, 0);
		}
	}
	
	public void Fade()
	{
		StartCoroutine(FadeTo(1f, 0.8f));
	}
}
