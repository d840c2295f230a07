/*
 * Each frame, saves a PNG of the loaded scene into Screenshots, named after the scene, and then
 * loads the next scene by build index.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class ScreenshotScript : MonoBehaviour
{
    /// <summary>
    /// Static, so the count carries over each scene load; starting at 2, the first frame loads
    /// index 3.
    /// </summary>
    public static int sceneNumber = 2;
    
    // Use this for initialization
    void Start()
    {
        Directory.CreateDirectory("Screenshots");
    }

    // Update is called once per frame
    void Update()
    {
        ScreenCapture.CaptureScreenshot("Screenshots/" + Application.loadedLevelName + ".png");
        sceneNumber++;
        // When the count passes the last index, no scene is loaded.
        if (sceneNumber < Application.levelCount)
        {
            Application.LoadLevel(sceneNumber);
        }
    }
}
