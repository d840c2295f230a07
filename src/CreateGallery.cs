/*
 * Spawns the gallery prefab at the world origin and links its child "Exit button"
 * AndroidButtonListener to closeButton through its parent field; that child name differs from the
 * credits one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreateGallery : MonoBehaviour {
    public Transform galleryPrefab;
	public AndroidButtonListener closeButton;

    public void ShowGallery() {
        Transform gallery;
        gallery = Instantiate(galleryPrefab, new Vector3(0, 0, 0), new Quaternion());
        
        gallery.Find("Exit button").GetComponent<AndroidButtonListener>().parent 
			= closeButton;
    }
}
