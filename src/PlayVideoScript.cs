/*
 * Plays a video clip with its audio routed to this object's AudioSource. Playback starts only once
 * Prepare has finished. nextScene loads when the video ends or any key is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.Video;

public class PlayVideoScript : MonoBehaviour {

	VideoPlayer vid;
	
	public string videoName = string.Empty;
	public string nextScene = "ui_menu";
	
	void Start () {
		Camera.main.backgroundColor = Color.black;
		
		vid = GetComponent <VideoPlayer>();
		vid.audioOutputMode = VideoAudioOutputMode.AudioSource;
		vid.source = VideoSource.VideoClip;
	    vid.EnableAudioTrack(0, true);
		// Audio track 0 goes to the AudioSource on this same object, so that component must be
		// present when Start runs.
		vid.SetTargetAudioSource (0, GetComponent <AudioSource> ());
	    vid.Prepare();

		vid.loopPointReached += OnFinish;
		StartCoroutine (Wait());
	}
	
	IEnumerator Wait (){
		while(!vid.isPrepared){
			yield return null;
		}

		vid.Play ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKey) {
			GoNextScene ();
		}
	}

    void OnFinish(VideoPlayer vp)
    {
        GoNextScene();
    }

    void GoNextScene() {
		StartCoroutine (NextRoutine());
	}
	
	IEnumerator NextRoutine () {
		vid.Stop ();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.LoadLevel (nextScene);
	}
	
}
