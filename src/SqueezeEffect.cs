using UnityEngine;
using System.Collections;

/// <summary>
/// Squeezes the object's scale once (wider and lower, then back), restores it and removes itself.
/// </summary>
public class SqueezeEffect : MonoBehaviour {

	public float duration = 0.3f;
	public float amount = 0.2f;

	IEnumerator Start () {
		Vector3 originalScale = transform.localScale;
		float t = 0.0f;
		while (t < 1.0f) {
			float squeeze = Mathf.Sin(t * Mathf.PI) * amount;
			transform.localScale = new Vector3(originalScale.x * (1.0f + squeeze), originalScale.y * (1.0f - squeeze), originalScale.z);
			yield return null;
			t += Time.deltaTime / duration;
		}
		transform.localScale = originalScale;
		Destroy(this);
	}
}
