using UnityEngine;
using System.Collections;

/// <summary>
/// Lerp moves this object from where it stands to the target's position over duration seconds.
/// </summary>
public class SimpleLerp : MonoBehaviour {

	public Transform target;
	public float duration = 1.0f;

	public void Lerp () {
		StartCoroutine(MoveToTarget());
	}

	IEnumerator MoveToTarget () {
		Vector3 start = transform.position;
		float t = 0.0f;
		while (t < 1.0f) {
			transform.position = Vector3.Lerp(start, target.position, t);
			yield return null;
			t += Time.deltaTime / duration;
		}
		transform.position = target.position;
	}
}
