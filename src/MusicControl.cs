/*
 * Plays background music for each scene on two sources: a primary track and an optional layer on
 * the child SecondaryMusic. After each scene load, PlayLevelMusic maps the scene name to clips and
 * mixer snapshots. It fades in idle sources and cross-fades the primary when its clip changes.
 * Fade coroutines are started by name, so FadeInUtil and FadeOutUtil can first stop rival fades on
 * the same source. The musicMuted and sfxMuted prefs control music playback and the listener
 * volume, which the music sources ignore.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class MusicControl : MonoBehaviour
{
	AudioSource primaryAud;
	AudioSource secondaryAud;

	[SerializeField]
	public AudioClip uiMusic;
	[SerializeField]
	public AudioClip forestMusic;
    [SerializeField]
    public AudioClip castleMusic;
    [SerializeField]
    public AudioClip castle21MusicLayer;
    [SerializeField]
    public AudioClip forest21MusicLayer;
    [SerializeField]
	public AudioMixerSnapshot cleanGooSnapshot;
    [SerializeField]
    public AudioMixerSnapshot reverbedGooSnapshot;


	/// <summary>
	/// Inspector volumes, captured in Awake; the fades return to these levels.
	/// </summary>
	float primaryfullVolume;
	float secondaryfullVolume;
	/// <summary>
	/// Set to 1 on scene load or by MusicVolumeToFull, and to 0.5 by MusicVolumeToHalf. Besides
	/// those setters, only OptionsFadeMusicIn reads it; the other fades ignore it.
	/// </summary>
	float targetVolumeFactor = 1f;


	// Use this for initialization
	public void Awake ()
	{
		primaryAud = GetComponent<AudioSource>();
		secondaryAud = transform.Find("SecondaryMusic").GetComponent<AudioSource>();

		// Keeps the SFX mute, which sets AudioListener.volume, from silencing the music.
		primaryAud.ignoreListenerVolume = true;
		secondaryAud.ignoreListenerVolume = true;

		secondaryAud.ignoreListenerVolume = true;
		primaryAud.spatialBlend = 0;
		secondaryAud.spatialBlend = 0;

		// Read before any fade changes the volume.
		secondaryfullVolume = secondaryAud.volume;
		primaryfullVolume = primaryAud.volume;

		UpdateAudioListenerVolume();
	}

	void OnLevelWasLoaded(int level)
	{
		// Reset musicgain when load level
		targetVolumeFactor = 1f;
		PlayLevelMusic();
	}

	/// <summary>
	/// A source with no clip is left alone. Any running fade on the source is stopped first, so two
	/// coroutines never change one volume at once; for the primary this includes a pending
	/// cross-fade.
	/// </summary>
	void FadeOutUtil(AudioSource aud)
	{
		if (aud.clip == null)
			return;
		if (aud == primaryAud) {
			StopCoroutine ("FadeOutAndIn");
			StopCoroutine ("FadePrimaryIn");
			StopCoroutine ("FadePrimaryOut");
			StartCoroutine ("FadePrimaryOut");
		}
		if (aud == secondaryAud) {
			StopCoroutine ("FadeSecondaryIn");
			StopCoroutine ("FadeSecondaryOut");
			StartCoroutine ("FadeSecondaryOut");
		}
	}

	void FadeInUtil(AudioSource aud)
	{
		if (aud.clip == null)
			return;
		if (aud == primaryAud) {
			StopCoroutine ("FadeOutAndIn");
			StopCoroutine ("FadePrimaryIn");
			StopCoroutine ("FadePrimaryOut");
			StartCoroutine ("FadePrimaryIn");
		}
		if (aud == secondaryAud) {
			StopCoroutine ("FadeSecondaryIn");
			StopCoroutine ("FadeSecondaryOut");
			StartCoroutine ("FadeSecondaryIn");
		}
	}

	public void FadeIn()
	{
		FadeInUtil(primaryAud);
		FadeInUtil (secondaryAud);
	}

	public void FadeOut()
	{
		FadeOutUtil(primaryAud);
		FadeOutUtil (secondaryAud);
	}

	public void FadeOutMeeneyMusic()
	{
		FadeOutUtil (secondaryAud);
	}

	public void FadeInMeeneyMusic()
	{
		FadeInUtil (secondaryAud);
	}

	/// <summary>
	/// A musicMuted value of 0 fades both sources in; any other value fades them out.
	/// </summary>
	public void UpdateMusic()
	{
		int isMuted = PlayerPrefs.GetInt("musicMuted",0);
		if(isMuted == 0){
			FadeIn();
		}else{
			FadeOut();
		}
	}

	/// <summary>
	/// Unlike FadeIn and FadeOut, the options fades also start or stop playback and apply
	/// targetVolumeFactor.
	/// </summary>
	public void OptionsMute()
	{
		int isMuted = PlayerPrefs.GetInt("musicMuted",0);
		StopCoroutine ("FadeOutAndIn");
		if (isMuted == 0) {
			StopCoroutine("OptionsFadeMusicIn");
			StopCoroutine ("OptionsFadeMusicOut");
			StartCoroutine ("OptionsFadeMusicIn");
		} else {
			StopCoroutine("OptionsFadeMusicIn");
			StopCoroutine ("OptionsFadeMusicOut");
			StartCoroutine ("OptionsFadeMusicOut");
		}
	}

	IEnumerator OptionsFadeMusicIn()
	{
		primaryAud.volume = 0f;
		secondaryAud.volume = 0f;
		primaryAud.Play ();
		secondaryAud.Play ();
		// Raises both sources by 0.05 every 0.03 s until the primary reaches its target; a full
		// volume of 0.6 at factor 1 takes 12 steps. Both are then snapped to their exact targets,
		// and a target of 0 skips the loop.
		while (primaryAud.volume < primaryfullVolume * targetVolumeFactor) {
			primaryAud.volume += 0.05f;
			secondaryAud.volume += 0.05f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.03f));
		}
		primaryAud.volume = primaryfullVolume * targetVolumeFactor;
		secondaryAud.volume = secondaryfullVolume * targetVolumeFactor;
	}

	IEnumerator OptionsFadeMusicOut()
	{

		// Only the primary's level ends the loop; the secondary is zeroed and stopped along with
		// it.
		while (primaryAud.volume > 0.01f) {
			primaryAud.volume -= 0.05f;
			secondaryAud.volume -= 0.05f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.03f));
		}
		primaryAud.volume = 0;
		secondaryAud.volume = 0;
		primaryAud.Stop ();
		secondaryAud.Stop ();
	}

	public void PlayLevelMusic()
	{
		// Scenes whose name contains "eward" keep whatever music is already playing.
		if (Application.loadedLevelName.Contains ("eward"))
			return;

		AudioClip primaryClip = null;
        AudioClip secondaryClip = null;
		// Scene names that match no branch leave both clips null.
		if (Application.loadedLevelName.StartsWith ("ui_") || Application.loadedLevelName.StartsWith ("map_")) {
			primaryClip = uiMusic;
        } else if (Application.loadedLevelName.StartsWith("forest") || Application.loadedLevelName.StartsWith("autumn"))
        {
            // The snapshot switch happens only when both snapshots are assigned.
            if(cleanGooSnapshot != null && reverbedGooSnapshot != null) {
                cleanGooSnapshot.TransitionTo(.01f);
            }

            // Only these exact scene names add a secondary layer; every other scene clears it.
            if (Application.loadedLevelName == "forest_51")
            {
                secondaryClip = forest21MusicLayer;
            }
            primaryClip = forestMusic;

        }else if (Application.loadedLevelName.StartsWith ("castle")){
            if(cleanGooSnapshot != null && reverbedGooSnapshot != null) {
                reverbedGooSnapshot.TransitionTo(.01f);
            }

            if (Application.loadedLevelName == "castle_51")
            {
                secondaryClip = castle21MusicLayer;
            }
           
            primaryClip = castleMusic;
		}
		else if (Application.loadedLevelName.StartsWith("puzzle_f"))
		{
			primaryClip = forestMusic;
		}
		else if (Application.loadedLevelName.StartsWith("puzzle_c"))
		{
			primaryClip = castleMusic;
        }

		
		// A playing clip stays until FadeOutAndIn below has faded it out and swapped it.
		if (!primaryAud.isPlaying || primaryAud.clip == null || primaryClip == null)
			primaryAud.clip = primaryClip;
		secondaryAud.clip = secondaryClip;

		//Play The Levels music

		if (primaryAud) {

			if (!primaryAud.isPlaying) {
				FadeInUtil (primaryAud);
			} else if (primaryClip != null) {
				// Clips are compared by name, so a scene that uses the same track continues it
				// rather than restarting it.
				if (primaryAud.clip.name != primaryClip.name) {
					StopCoroutine ("FadeOutAndIn");
					StartCoroutine ("FadeOutAndIn", primaryClip);
				}
			}
		}
        

        if (secondaryAud && !secondaryAud.isPlaying && secondaryAud.clip != null)
        {
            FadeInUtil(secondaryAud);
        }

		// FadePrimaryIn calls Play before its first yield, so this Stop comes after that call.
		int isMuted = PlayerPrefs.GetInt("musicMuted",0);
		if(isMuted == 1){
			primaryAud.Stop();
			secondaryAud.Stop ();
		}
	}

	/// <summary>
	/// Lowers the volume by 0.03 every 0.1 s until it is 0.05 or below, swaps the clip, then rises
	/// to primaryfullVolume, ignoring targetVolumeFactor. From 1.0, the fade-out takes 32 steps,
	/// about 3.2 s.
	/// </summary>
	IEnumerator FadeOutAndIn(AudioClip nextClip)
	{
		AudioSource aud = primaryAud;
		while (aud.volume > 0.05f) {
			aud.volume -= 0.03f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
		aud.volume = 0f;
		aud.Stop ();
		aud.clip = nextClip;
		aud.Play ();
		float targetVolume = primaryfullVolume;
		aud.volume = 0f;
		// Stopping 0.05 short and then snapping avoids overshooting the target.
		while (aud.volume < targetVolume - 0.05f) {
			aud.volume += 0.03f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
		aud.volume = targetVolume;
	}

	/// <summary>
	/// Restarts from 0, even when the primary is already audible.
	/// </summary>
	IEnumerator FadePrimaryIn()
	{
		if (!primaryAud.isPlaying) {
			primaryAud.Play ();
		}
		float targetVolume = primaryfullVolume;
		primaryAud.volume = 0f;
		while (primaryAud.volume < targetVolume - 0.05f) {
			primaryAud.volume += 0.03f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
		primaryAud.volume = targetVolume;
	}

	IEnumerator FadeSecondaryIn()
	{
        // Unlike FadePrimaryIn, this checks musicMuted itself and does nothing when the music is
        // muted.
        int isMuted = PlayerPrefs.GetInt("musicMuted", 0);
        if (isMuted == 0)
        {
            if (!secondaryAud.isPlaying)
            {
                secondaryAud.Play();
            }
            float targetVolume = secondaryfullVolume;
            secondaryAud.volume = 0f;
            while (secondaryAud.volume < targetVolume - 0.05f)
            {
                secondaryAud.volume += 0.03f;
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
            }
            secondaryAud.volume = targetVolume;
            secondaryAud.ignoreListenerVolume = true;
        }
	}

	/// <summary>
	/// Only the volume drops; the source keeps playing silently.
	/// </summary>
	IEnumerator FadePrimaryOut()
	{

		while (primaryAud.volume > 0.05f) {
			primaryAud.volume -= 0.03f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
		primaryAud.volume = 0;
	}

	IEnumerator FadeSecondaryOut()
	{
		while (secondaryAud.volume > 0.05f) {
			secondaryAud.volume -= 0.03f;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
		secondaryAud.volume = 0;
	}

	/// <summary>
	/// Applied at once, without fading.
	/// </summary>
	public void MusicVolumeToHalf()
	{
		targetVolumeFactor = 0.5f;
		primaryAud.volume = primaryfullVolume * targetVolumeFactor;
		secondaryAud.volume = secondaryfullVolume * targetVolumeFactor;
	}
	public void MusicVolumeToFull()
	{
		targetVolumeFactor = 1f;
		primaryAud.volume = primaryfullVolume * targetVolumeFactor;
		secondaryAud.volume = secondaryfullVolume * targetVolumeFactor;
	}

	//Control SFX Only Sound

	public void UpdateAudioListenerVolume()
	{
		int isMuted = PlayerPrefs.GetInt("sfxMuted",0);
		if(isMuted == 0){
			AudioListener.volume = 1;
		}else{
			AudioListener.volume = 0;
		}
	}
}
