using UnityEngine;
using UnityEngine.UI;

public class MemoryDebuggerScript : MonoBehaviour {
	
	public Object objectsToUnload;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// Debug key bindings: A unloads unused assets, S forces garbage collection, D unloads
		// objectsToUnload.
		if (Input.GetKeyDown (KeyCode.A)) {
			Debug.Log ("clear unused");
			Resources.UnloadUnusedAssets();
		}
		
		if (Input.GetKeyDown (KeyCode.S)) {
			Debug.Log ("GC");
			System.GC.Collect ();
		}
		
		if (Input.GetKeyDown (KeyCode.D)) {
			Debug.Log ("GC");
			Resources.UnloadAsset (objectsToUnload);
		}
	}
}
