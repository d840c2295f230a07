/*
 * Steps through a legacy Animation one clip per PlayNext call. Frame currentIndex starts its
 * SimpleLerp, and lerpWaitTime later the clip named animationNamePrefix plus the 1-based index
 * plays, while the previous frame fades if useFade is set. The call after the last clip shows
 * forwardButton, fades the final frame, turns off this collider and ignores further calls.
 */
using UnityEngine;
using System.Collections;

public class LegacyAnimationChainingScript : MonoBehaviour {

	private int clipCount;
	private int currentIndex;
	public GameObject forwardButton;
	public GameObject[] frames;
	public bool useFade;
	public bool disableSidemenuOnStart;
	public string animationNamePrefix = "pane";
	public float lerpWaitTime = 1.0F;
	private bool isActive = true;

	// Use this for initialization
	void Start () {
		clipCount = GetComponent<Animation> ().GetClipCount();
		PlayNext ();

		if (disableSidemenuOnStart) {
			GameObject.FindWithTag ("MainCamera").transform.Find ("SideMenu").gameObject.SetActive (false);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void PlayNext() {
		if (isActive) {
			// For example, with 3 clips, calls one to three play pane1 to pane3 and the fourth
			// ends the chain, so frames needs clipCount entries.
			if (currentIndex == clipCount) {
				forwardButton.SetActive (true);

				if (useFade) {
					frames [currentIndex - 1].GetComponent<MassFadeScript> ().Fade ();
				}

				GetComponent<Collider2D> ().enabled = false;
				isActive = false;
				return;
			} else {
				if (useFade && currentIndex > 0) {
					frames [currentIndex - 1].GetComponent<MassFadeScript> ().Fade ();
				}

				StartCoroutine ("PlayTimer", currentIndex);
				
				currentIndex++;
			}
		}

	}
	
	private IEnumerator PlayTimer(int index) {
		frames [index].GetComponent<SimpleLerp> ().Lerp ();

		yield return new WaitForSeconds (lerpWaitTime);

		GetComponent<Animation> ().Play (animationNamePrefix + (index+1).ToString());
	}
}
