/*
 * Loads the scene with the given name through SceneManager in the default single mode, which
 * unloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelByName : MonoBehaviour
{
    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
