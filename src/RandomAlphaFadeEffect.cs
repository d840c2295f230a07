/*
 * Dissolves a renderer's texture in random square holes. Start copies the material's main texture
 * into a point-filtered copy. After FadeOut, each frame stamps 40 transparent 15x15 blocks into
 * the copy for 250 frames and assigns the copy as the main texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomAlphaFadeEffect : MonoBehaviour {
	
	public Renderer renderer;
	
	Texture2D texture;
	Color minAlpha;

	bool startFading;
	
	int iterations = 250;

	// Use this for initialization
	void Start () {
		minAlpha = new Color (255, 255, 255, 0);
		
		if (!renderer) {
			renderer = GetComponent <Renderer> ();
		}
		texture = new Texture2D (renderer.material.mainTexture.width, renderer.material.mainTexture.height);
		texture.filterMode = FilterMode.Point;
		texture.SetPixels ((renderer.material.mainTexture as Texture2D).GetPixels ());
		texture.Apply ();
	}
	
	public void FadeOut () {
		startFading = true;
	}	
	
	// Update is called once per frame
	void Update () {
		if (!startFading) return;
		if (iterations <= 0) return;

		iterations--;
		
		for (int j = 0; j < 40; j++) {
			int x = Random.Range (0, texture.width);
			int y = Random.Range (0, texture.height);
			for (int i = 0; i < 15; i++) {
				for (int m = 0; m < 15; m++) {
					// Blocks that start near the right or top edge reach past the texture, and
					// SetPixel handles those coordinates by the texture's wrap mode.
					texture.SetPixel (x + i, y + m, minAlpha);
				}
			}
		}
		
		texture.Apply ();
		
		renderer.material.mainTexture = texture;
	}
}
