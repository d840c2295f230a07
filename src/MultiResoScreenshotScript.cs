/*
 * Renders the camera at several resolutions into PNG files under a Screenshots folder. Pressing K
 * or calling TakeHiResShot sets a flag, and LateUpdate handles it by rendering into a render
 * texture per resolution, reading the pixels back and writing a file. Start can turn off the
 * background batcher and, after half a second, the side menu. It can also replace resolutions with
 * a built-in list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MultiResoScreenshotScript : MonoBehaviour {
	
	public Vector2[] resolutions;
	
	bool takeHiResShot;
	
	Camera camera;
	
	public bool useScriptedResolutions = true;
	public bool disableSideMenu = true;
	public bool disableBatcher = true;
	
	public void Start () {
		if (disableBatcher) {
			GameObject.Find ("BackgroundBatcher").SetActive (false);
		}
		if (disableSideMenu) {
			StartCoroutine (DelayedSideMenuDisable ());
		}
		if (useScriptedResolutions) {
			resolutions = new Vector2[] {
				new Vector2 (960, 640),
				new Vector2 (1136, 640),
				new Vector2 (2048, 1536),
				new Vector2 (1334, 750),
				new Vector2 (2208, 1242)
			};
		}
		camera = GetComponent <Camera>();
		System.IO.Directory.CreateDirectory ("Screenshots");
	}
	
	IEnumerator DelayedSideMenuDisable () {
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("SideMenu").SetActive (false);
	}
	
	public static string ScreenShotName (int width, int height) {
		// Gives a relative path, for example Screenshots/screen_960x640_ followed by the timestamp
		// and .png.
		return string.Format ("Screenshots/screen_{1}x{2}_{3}.png", Application.dataPath, width, height, System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
	}
	
	public void TakeHiResShot () {
		takeHiResShot = true;
	}
	
	void LateUpdate () {
		takeHiResShot |= Input.GetKeyDown ("k");
		if (takeHiResShot) {
			for (int r = 0; r < resolutions.Length; r++) {
				int width = (int)resolutions[r].x;
				int height = (int)resolutions[r].y;
				RenderTexture rt = new RenderTexture (width, height, 24);
				camera.targetTexture = rt;
				Texture2D screenShot = new Texture2D (width, height, TextureFormat.RGB24, false);
				camera.Render ();
				// ReadPixels copies from the active render texture, so rt must be active before
				// the read. The camera and active targets are reset afterwards so later frames
				// render normally.
				RenderTexture.active = rt;
				screenShot.ReadPixels (new Rect (0, 0, width, height), 0, 0);
				camera.targetTexture = null;
				RenderTexture.active = null;
				Destroy (rt);
				byte[] bytes = screenShot.EncodeToPNG ();
				Destroy (screenShot);
				string filename = ScreenShotName (width, height);
				System.IO.File.WriteAllBytes (filename, bytes);
				Debug.Log (string.Format ("Took screenshot to: {0}", filename));
				takeHiResShot = false;
			}
		}
	}
}
