/*
 * Plays one of two intro clips chosen by language, then loads nextScene when the clip ends or a
 * key is held. Start sets up audio routing and resolves the language from the saved "language"
 * preference. If none is saved it falls back to the supported system language, or to English, and
 * loads the result into LanguageManager. The loaded language code then picks the clip and
 * background colour before Prepare and the coroutine that waits to play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.Video;
using SmartLocalization;

public class PlayZalrorioVideoScript : MonoBehaviour {

	VideoPlayer vid;
	
	public VideoClip pikkuKakkonenLogo;
	public VideoClip buuKlubben;
	
	public string nextScene = "ui_splash";

	LanguageManager languageManager;
	
	void Start () {
		vid = GetComponent <VideoPlayer>();

		languageManager = LanguageManager.Instance;
		
		vid.audioOutputMode = VideoAudioOutputMode.AudioSource;
		vid.source = VideoSource.VideoClip;
		vid.EnableAudioTrack(0, true);
		vid.SetTargetAudioSource (0, GetComponent <AudioSource> ());
		vid.loopPointReached += OnFinish;

		string lang = "en";

		// When this gives null, lang stays "en" as the default.
		if (languageManager.GetSupportedSystemLanguage () != null) {
			lang = languageManager.GetSupportedSystemLanguage ().languageCode;
		}

		var cultureType = PlayerPrefs.GetString ("language", lang);
		if (languageManager.IsLanguageSupported (cultureType)) {
			languageManager.ChangeLanguage (cultureType);
		} else {
			languageManager.ChangeLanguage ("en");
		}

		var currentLanguageCode = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

		// Any language except sv gets the first clip on a white background. sv, or an unset first
		// clip, gets the second clip on the nordicBlue background. If both clips are unset,
		// vid.clip keeps whatever the component already held.
		if (pikkuKakkonenLogo != null && currentLanguageCode != "sv") {
				Camera.main.backgroundColor = Color.white;
				vid.clip = pikkuKakkonenLogo;
		} else if (buuKlubben != null) {
				var nordicBlue = new Color (141f / 255.0f, 194f / 255.0f, 241f / 255.0f);
				Camera.main.backgroundColor = nordicBlue;
				vid.clip = buuKlubben;
		}
		
		vid.Prepare();
        StartCoroutine(Wait());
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
