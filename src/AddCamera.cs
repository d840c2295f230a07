/*
 * On Awake, gives this object's Canvas the main camera as its world camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddCamera : MonoBehaviour {

    void Awake() {
        GetComponent<Canvas>().worldCamera = Camera.main;
    }
}
