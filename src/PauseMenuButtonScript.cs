/*
 * Opens the pause menu on a long press. Pressed starts a buildup sound and records the time,
 * Released cancels it, and Update calls ActivateEvent once the press has been held longer than
 * 0.75 s. ActivateEvent refuses to pause while the level goal reports the goos winning. Otherwise
 * it shows the menu and blocker, plays the pause sound, halves the music and freezes every goo.
 * Goos are found by tag, cached, and sent messages that they may ignore. Start must run first,
 * because it finds the music object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuButtonScript : MonoBehaviour
{

	public GameObject pauseMenu;
	public GameObject blocker;
	public AndroidButtonListener closeButton;
	public AudioClip pauseSound;
	public AudioClip pauseBuildupSound;

	/// <summary>
	/// Holds the Time.time of the last Pressed call, which Update measures the hold from.
	/// </summary>
	float pressTime;
	bool pressed;

	AudioSource aud;

	GameObject[] goos;

	MusicControl musicScript;

	//Goal stuff
	GoalScript forestGoalScript;
	CastleHatchScript castleGoalScript;


	void Start()
	{
		musicScript = GameObject.Find ("Music").GetComponent<MusicControl> ();
	}

	public void Pressed() 
	{
		// The AudioSource is fetched lazily. If the object has none, aud stays null and the sound
		// steps are skipped.
		if (aud == null) 
		{
			aud = GetComponent<AudioSource> ();
		}
		pressed = true;
		pressTime = Time.time;
		if (aud) 
		{
			aud.clip = pauseBuildupSound;
			aud.volume = 1;
			aud.Play ();
		}
	}

	public void Released()
	{
		pressed = false;
		if (aud	&& aud.clip == pauseBuildupSound
		    && aud.isPlaying) 
		{
			aud.Stop ();
		}
	}

	void Update()
	{
		// For example, a press at 10.0 s fires on the first frame after 10.75 s. ActivateEvent
		// clears pressed, so one hold opens the menu only once.
		if (pressed && Time.time - pressTime > 0.75f) 
		{
			ActivateEvent ();
		}
	}



	public void ActivateEvent() 
	{
		pressed = false;
		// When the goos are winning, the pause is dropped. Because pressed is already cleared, a
		// continued hold does not retry it.
		if (AreGoosWinning ()) 
		{
			return;
		}

		pauseMenu.SetActive (true);
		blocker.SetActive (true);
		if (aud	== null) 
		{
			aud = GetComponent<AudioSource> ();
		}
		if (aud) 
		{
			aud.clip = pauseSound;
			aud.volume = 0.5f;
			aud.Play ();
		}
		musicScript.MusicVolumeToHalf ();
		FreezeGoos ();
		closeButton.enabled = true;
	}

	public void FreezeGoos()
	{
		// The cached array is fetched again when it is empty or any entry was destroyed,
		// such as after a reload.
		if (goos == null || goos.Length == 0 || System.Array.Exists (goos, g => g == null)) {
			goos = GameObject.FindGameObjectsWithTag ("Goo");
		}
		for (int i = 0; i < goos.Length; i++) {
			goos [i].SendMessage ("DisableTouch", SendMessageOptions.DontRequireReceiver);
			goos [i].SendMessage ("DisableSound", SendMessageOptions.DontRequireReceiver);
		}
	}
	public void UnfreezeGoos()
	{
		if (goos == null || goos.Length == 0 || System.Array.Exists (goos, g => g == null)) {
			goos = GameObject.FindGameObjectsWithTag ("Goo");
		}
		for (int i = 0; i < goos.Length; i++) {
			goos [i].SendMessage ("EnableTouch", SendMessageOptions.DontRequireReceiver);
			goos [i].SendMessage ("EnableSound", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The goal script references are refreshed only when an object tagged Goal exists; otherwise
	/// the earlier ones are reused. A forest goal counts as winning while its wait runs, and a
	/// castle goal when its goo count equals TriggerLimit exactly.
	/// </summary>
	private bool AreGoosWinning() {
		GameObject goal = GameObject.FindGameObjectWithTag ("Goal");
		if (goal) {
			forestGoalScript = goal.GetComponent<GoalScript> ();
			castleGoalScript = goal.GetComponent<CastleHatchScript> ();
		}	
		if (forestGoalScript) {
			if (forestGoalScript.IsWaitRunning) {
				return true;
			}
			else
				return false;
		} 
		else if (castleGoalScript) {
			if (castleGoalScript.GetGooCount() == castleGoalScript.TriggerLimit) {
				return true;	
			}
			else
				return false;
		} 
		else {
			return false;
		}
	}

}
