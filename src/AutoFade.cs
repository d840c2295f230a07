using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Fades to a colour over fadeOutTime, loads a scene, fades back over fadeInTime and removes
/// itself. color holds the current fade colour, its alpha the fade amount.
/// </summary>
public class AutoFade : MonoBehaviour {

	public string levelName;
	public float fadeOutTime;
	public float fadeInTime;
	public Color color;
	private bool levelLoaded;

	public static void LoadLevel (string levelName, float fadeOutTime, float fadeInTime, Color color) {
		GameObject fadeObject = new GameObject("AutoFade");
		DontDestroyOnLoad(fadeObject);
		AutoFade fade = fadeObject.AddComponent<AutoFade>();
		fade.levelName = levelName;
		fade.fadeOutTime = fadeOutTime;
		fade.fadeInTime = fadeInTime;
		color.a = 0.0f;
		fade.color = color;
		fade.StartCoroutine(fade.Fade());
	}

	IEnumerator Fade () {
		float t = 0.0f;
		while (t < fadeOutTime) {
			color.a = t / fadeOutTime;
			yield return null;
			t += Time.deltaTime;
		}
		color.a = 1.0f;

		SceneManager.LoadScene(levelName);
		while (!levelLoaded) {
			yield return null;
		}

		t = 0.0f;
		while (t < fadeInTime) {
			color.a = 1.0f - t / fadeInTime;
			yield return null;
			t += Time.deltaTime;
		}
		color.a = 0.0f;
		Destroy(gameObject);
	}

	void OnLevelWasLoaded (int level) {
		levelLoaded = true;
	}
}
