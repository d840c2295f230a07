using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene through an object kept across the load; loading stays true from LoadLevel until
/// the new scene has loaded.
/// </summary>
public class LevelLoadBushAnimation : MonoBehaviour {

	public static bool loading;

	public static void LoadLevel (string levelName) {
		loading = true;
		GameObject loader = new GameObject("LevelLoadBushAnimation");
		DontDestroyOnLoad(loader);
		loader.AddComponent<LevelLoadBushAnimation>();
		SceneManager.LoadScene(levelName);
	}

	void OnLevelWasLoaded (int level) {
		loading = false;
		Destroy(gameObject);
	}
}
