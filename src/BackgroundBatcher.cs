using UnityEngine;

// This BackgroundBatcher renders the background layer once into a texture and shows it on a single mesh
// so that the separate background objects no longer have to be rendered

public class BackgroundBatcher : MonoBehaviour {	
	/// <summary>
	/// Static, so the texture is shared by every instance and replaced by the next Start.
	/// </summary>
	public static RenderTexture renderTexture;
	static Texture2D texture;
	Camera backgroundCamera;
	public Material backgroundMaterial;
	
	SendMessageOnPostRender sendMessageObject;
	
	// Must be true to first render
	public bool firstRender = true;
	
	void Start () {
		// Detaching from the parent keeps the fixed z of 12 in world space.
		transform.parent = null;
		transform.position = new Vector3 (0, 0, 12);
		
		backgroundCamera = transform.GetComponentInChildren<Camera>();
		
		// Matches the current screen size. A later resize is not reflected.
		renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
		renderTexture.name = "forestBackground";
		backgroundCamera.targetTexture = renderTexture;
		
		sendMessageObject = backgroundCamera.gameObject.AddComponent<SendMessageOnPostRender>();
		sendMessageObject.target = gameObject;
	}
	
	// Resend message when the rendeing is complete, renderTexture is "full"
	void OnPostRender () {
		// Runs only while the camera is rendering into this texture and the texture exists.
		if (firstRender && RenderTexture.active == renderTexture && renderTexture.IsCreated())	{
			RenderBackground();
		}
	}
	
	// The rendered background replaces the "3D" background with a scaled up, filterMode Point single mesh
	// to push all the background layers even farther back, less depth = less calculating time for the graphics card
	public void RenderBackground () {
		MeshRenderer backgroundRenderer = GetComponentInChildren<MeshRenderer>();
		
		// Scales the mesh to the screen's aspect ratio
		if (firstRender)
			backgroundRenderer.transform.localScale = new Vector3((float)Screen.width / Screen.height * 2, 1, 2); 
		
		firstRender = false;
		
		renderTexture.filterMode = FilterMode.Point;
		
		if (!IsRenderTextureBlack(renderTexture)) {
			backgroundMaterial.mainTexture = renderTexture;
			
			// The (background) camera doesn't need to perform anymore
			backgroundCamera.enabled = false;		
			
			backgroundRenderer.material = backgroundMaterial;
			backgroundRenderer.sortingOrder = -100;
			
			// Clears the active render target before the source objects are hidden.
			RenderTexture.active = null;
			
			sendMessageObject.enabled = false;
			
			// Renderer disables must be done after the rendertexture has been copied to material
			DisableGameObjectsWithLayer(LayerMask.NameToLayer("Background"));
		}
		else {
			// A mostly black capture disables the batcher instead, and the original background
			// objects stay visible.
			gameObject.SetActive(false);
			Debug.LogWarning("BackgroundBatcher Error!");
		}
	}
	
	// Checks if the center of the rendered image is mostly black
	bool IsRenderTextureBlack (RenderTexture render) {		
		int width = 256;	
		int height = 256;	
		
		texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		// Reads a 256x256 square at the screen center from the active render texture. This fails
		// on screens smaller than 256 in either dimension.
		Rect texPortion = new Rect (Screen.width/2 - width / 2, Screen.height/2 - height / 2, width, height);

		texture.ReadPixels(texPortion, 0, 0, false);
		texture.Apply();
		
		int blackPixels = 0;
		int allPixels = 0;
		Color pix;
		
		// Samples every 8th pixel each way, 32x32 = 1024 samples.
		for (int i = 0; i < width; i+=8) {

			for (int j = 0; j < height; j+=8) {
				allPixels++;
				pix = texture.GetPixel (i, j);
	
				if (pix.r < 0.001f && pix.g < 0.001f && pix.b < 0.001f)
					blackPixels++;
			}	
		}
		Debug.Log (blackPixels);
		Destroy (texture);
		
		// Counts as black when at least 256 of the 1024 samples, a quarter, are black.
		if (blackPixels < 256)
			return false;
		else 
			return true;
		}
		
		
	
	// Disables all renderers in the scene that are on the given layer
	void DisableGameObjectsWithLayer (int layer) {
	    // Covers only active objects, so inactive background objects keep their renderers enabled.
	    GameObject[] go = FindObjectsOfType(typeof(GameObject)) as GameObject[];
				
	    for(var i =  0; i < go.Length; i++) {
			if (go[i].layer == layer) {
				Renderer temp = null;

				if ((temp = go[i].GetComponent<Renderer>()) != null)
					temp.enabled = false;
			}
	    }
	}
}
