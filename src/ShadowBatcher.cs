using UnityEngine;

/// <summary>
/// Renders the background shadows once into a quarter-size texture, shows it on a plane and hides
/// the renderers on the Shadow layer.
/// </summary>
public class ShadowBatcher : MonoBehaviour {
	
	private static RenderTexture renderTexture;
	private static Texture2D texture;
	private Camera backgroundCamera;
	public Material backgroundMaterial;
	private bool firstRender = true;
	
	private SendMessageOnPostRender sendMessageObject;
 	
  	// Use this for initialization
    void Start () {
		
		//check platform capability
		if(!SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32)) {
			// Without render texture support nothing is set up, and the shadow objects stay as
			// they are.
			return;
		}
		
		
		//Track OnPostRender with SendMessageOnPostRender();
		backgroundCamera = transform.GetComponentInChildren<Camera>();
		// The camera sits on a child, so a helper component on it is given this object as target
		// for post-render calls.
		sendMessageObject = backgroundCamera.gameObject.AddComponent<SendMessageOnPostRender>();
		sendMessageObject.target = gameObject;
		
		//detach from background parent object (zoom and background scrolling)
		transform.parent = null;
		
		//place far away from game area
		transform.position = new Vector3(0f, 0f, 12f);
			
		// A quarter of the screen in each dimension, so 1920x1080 gives 480x270.
		renderTexture = new RenderTexture(Screen.width / 4, Screen.height / 4, 32, RenderTextureFormat.ARGB32);
		renderTexture.name = "forestShadow";
		renderTexture.enableRandomWrite = true;
		
		//target materia for Camera
		backgroundCamera.targetTexture = renderTexture;
		
		//just for fun do this, it does no harm
		RenderTexture.active = renderTexture;
	}
	
	private void OnPostRender() {
		// The firstRender flag limits the readback to one frame.
		if(firstRender && renderTexture.IsCreated()) {
			firstRender = false;
			
			//get texture data from rendertexture
			texture = new Texture2D(Screen.width / 4, Screen.height / 4, TextureFormat.RGB24, false);
			Rect rect = new Rect(0, 0, Screen.width / 4, Screen.height / 4);
			texture.ReadPixels(rect, 0, 0, false);
			texture.Apply();
			
			//check if texture is OK
			if(IsTextureOk(texture)) {
				
				//Turn off rendering camera
				//(would crash Android devices later)
				backgroundCamera.enabled = false;
				
				
				MeshRenderer plane = GetComponentInChildren<MeshRenderer>();
				
				//stretch over screen
				plane.transform.localScale = new Vector3(((float)Screen.width / Screen.height) * 2f, 1, 2);

				//set filter just for fun
				texture.filterMode = UnityEngine.FilterMode.Bilinear;
				
				//set texture to material
				backgroundMaterial.mainTexture = texture;
				
				//set new material to mesh
				plane.material = backgroundMaterial;
				plane.sortingOrder = 1;
				
				//deactivate target in background camera
				RenderTexture.active = null;
				
				//Stop messaging camera
				sendMessageObject.enabled = false;
				
				//hide shadow layer objects, the baked texture replaces them
				DisableGameObjectsWithLayer(LayerMask.NameToLayer("Shadow"));
				
			} else {
				//if problem with texture, hide shadow layer objects
				DisableGameObjectsWithLayer(LayerMask.NameToLayer("Shadow"));
					
				//deactivate this gameobject
				gameObject.SetActive(false);
				
				Debug.LogWarning("ShadowBatcher Error!");
			}
		}
	}
	
	/// <summary>
	/// Samples every 16th pixel on both axes, so 480x270 gives 30 x 17 = 510 samples. Passes only
	/// when the mean alpha exceeds 0.02 and the brightness total stays under 0.15.
	/// </summary>
	private bool IsTextureOk(Texture2D texture) {
		int w = texture.width;
		int h = texture.height;
		float a = 0.0f;
		float bw = 0f;
		int sampledPixels = 0;
		
		//Scan the texture with alpha values for shadows, select interval = 16 pixels
		for(int i = 0; i < w; i += 16) {
			for(int j = 0; j < h; j += 16) {
				sampledPixels++;
				
				UnityEngine.Color c = texture.GetPixel(i, j);
				a += c.a;
				bw += (c.r + c.g + c.b) / 3f;
			}
		}
		
		// A zero-size texture gives no samples, so this is 0/0 = NaN and the check fails.
		a = a / sampledPixels; //average transparency
		
		if(a > 0.02f && bw < 0.15f) {
			return true;
		} else {
			return false;
		}
	}
	
	void DisableGameObjectsWithLayer(int layer) {
	    // FindObjectsOfType returns only active objects. Renderers are disabled while the objects
	    // themselves stay active.
	    GameObject[] go = FindObjectsOfType(typeof(GameObject)) as GameObject[];
	    for (int i = 0; i < go.Length; i++)
	    {
	        if (go[i].layer == layer)
	        {
	            Renderer r;
	            if ((r = go[i].GetComponent<Renderer>()) != null)
	            {
	                r.enabled = false;
	            }
	        }
	    }
	}

}
