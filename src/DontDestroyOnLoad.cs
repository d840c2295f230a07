/*
 * Keeps the GameObject this component sits on alive across scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

  void Awake() {
    DontDestroyOnLoad (transform.gameObject);
  }
}
