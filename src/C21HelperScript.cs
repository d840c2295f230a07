/*
 * Half a second after start, moves each object in objectsToMove to the child named "point" plus
 * its index. An empty first slot is filled with the object named MainCamera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C21HelperScript : MonoBehaviour {
    public GameObject[] objectsToMove;

    private IEnumerator MoveWithDelay() {
        yield return new WaitForSeconds(0.5f);
        // Only slot 0 has a fallback; the other entries must be assigned.
        if (objectsToMove[0] == null) {
            objectsToMove[0] = GameObject.Find("MainCamera");
        }

        for (int i = 0; i < objectsToMove.Length; i++) {
            // Each object is deactivated while it moves and turned on again afterwards, so it is
            // re-enabled at the new place.
            objectsToMove[i].SetActive(false);
            objectsToMove[i].transform.position = transform.Find("point" + i).position;
            objectsToMove[i].SetActive(true);
        }
    }
	// Use this for initialization
	void Start () {
        StartCoroutine("MoveWithDelay");
    }
}
