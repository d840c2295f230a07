/*
 * Starts loading levelName in the background on Start but holds back activation. The animation
 * plays half a second before timeToWait, and LoadLevel allows the scene to switch.
 */
using UnityEngine;
using System.Collections;

public class SceneChange : MonoBehaviour
{
	public string levelName;
	public int timeToWait;
	public GameObject message;

	AudioSource audioSource;

	AsyncOperation 	async;

	void Start()
	{
		StartCoroutine (Animate ());
		async = Application.LoadLevelAsync (levelName);
		async.allowSceneActivation = false;
	}

	IEnumerator Animate()
	{
		// For example, a timeToWait of 3 waits 2.5 s.
		yield return new WaitForSeconds(timeToWait-0.5f);
		GetComponent <Animation> ().Play();
	}

	void LoadLevel()
	{
		async.allowSceneActivation = true;
	}
}
