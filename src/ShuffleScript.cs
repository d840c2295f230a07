/*
 * Every shuffleInterval seconds, a coroutine reads the targets' positions in random order and
 * writes them back by index, so the targets swap places as a random permutation. It then plays
 * this object's AudioSource, if there is one, and the shutter's "shutter_flash" state.
 */
using UnityEngine;
using System.Collections;

public class ShuffleScript : MonoBehaviour {
	public GameObject [] targets;
	private ArrayList targetList;
	private ArrayList positionList;
	public GameObject shutter;
	public float shuffleInterval = 2.0f;
	private bool cycleActive = true;
	public bool isShuffling = true;

	/// <summary>
	/// Stop ends the loop after the current wait. With isShuffling false, the sound and flash go on
	/// but the targets stay where they are. A new interval applies from the next wait.
	/// </summary>
	IEnumerator ShuffleCycle () {
		while (cycleActive) {
			
			if (isShuffling) {
				//copy targets
				targetList = new ArrayList(targets);
				positionList.Clear();
				while (targetList.Count > 0) {
					int randIndex = Random.Range(0, targetList.Count);
					positionList.Add (((GameObject)targetList[randIndex]).transform.position); //store at random key
					//remove from original list
					targetList.RemoveAt(randIndex);
				}
				
				//use new positions
				for (int i = 0; i < positionList.Count; i++) {
					targetList = new ArrayList(targets);
					((GameObject)targetList[i]).transform.position = (Vector3)positionList[i];
				}
			}
			if (GetComponent<AudioSource>()) {
				GetComponent<AudioSource>().Play();
			}
			

			//play animation
			shutter.GetComponent<Animator>().Play("shutter_flash");
			yield return new WaitForSeconds(shuffleInterval);
		}
	}
	void Start () {
		targetList = new ArrayList(targets);
		positionList = new ArrayList();
		StartCoroutine(ShuffleCycle());
	}
	// Update is called once per frame
	void Update () {
	}
	void SetInterval (float newInterval) {
		shuffleInterval = newInterval;
	}
	void Stop () {
		cycleActive = false;
	}
}
