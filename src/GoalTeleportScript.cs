/*
 * Runs a goal teleporter that four lights arm and goos standing in it finish. Other objects send
 * ActivateLightN and DeactivateLightN. Lights 1 and 3 form the left pair and 2 and 4 the right,
 * and a lit pair locks its own buttons and lights. With all four lit, it notifies
 * topLevelTransform and meeney, locks every button set, sets isActive and powers up after a delay.
 * Goos entering the trigger are counted, and once isActive holds and the count reaches
 * triggerLimit, the level is cleared and celebrated, then the results menu shows.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class GoalTeleportScript : MonoBehaviour {
	public int triggerLimit = 4;

	private int colliderCount = 0;
	private bool hasBeenTriggered = false;
	private bool isActive = false;
	private GameObject target;
	private ArrayList colliders = new ArrayList();
	/// <summary>
	/// Each of the four names must exist in the scene, since Start dereferences every
	/// GameObject.Find result.
	/// </summary>
	private GameObject[] Goos = new GameObject[4];
	public GameObject fireworks;
	public GameObject[] objectsToActivate;
	public CogControllerScript[] gearsToDeactivate;

	private float startTime;
	private float finishTime;

	/// <summary>
	/// One entry per light, 0 for off and 1 for on, so their sum counts the lit lights.
	/// </summary>
	private int[] lightStates;
	private bool rightSideActive = false;
	private bool leftSideActive = false;

	private ParticleSystem poweringParticles;
	private ParticleSystem standbyParticles;
	private ParticleSystem activationParticles;
	private GameObject leaksParent;

	private AudioSource aud;
	public AudioClip poweringSound;
	public AudioClip standbySound;
	public AudioClip activationSound;
    public AudioClip shutDownSound;

	/// <summary>
	/// Created once in Start and started by CheckTeleportActivation when a side's pair is lit.
	/// </summary>
	private IEnumerator LockLeft;
	private IEnumerator LockRight;
    public Transform topLevelTransform;
    public Transform meeney;

    public GameObject buttonParent;
    public GameObject[] gooObjectsToFadeOnTeleport;
    public GameObject[] particlesToDisable;

	void Start () {
        Goos[0] = GameObject.Find("BouncyGoo").gameObject;
        Goos[1] = GameObject.Find("GooeyGoo").gameObject;
        Goos[2] = GameObject.Find("StickyGoo").gameObject;
		Goos[3] = GameObject.Find("SturdyGoo").gameObject;
		startTime = Time.time;
		lightStates = new int[4];
		poweringParticles = this.transform.Find("Particles").transform.Find("PoweringParticles").GetComponent<ParticleSystem>();
		activationParticles = this.transform.Find("Particles").transform.Find("ActivationParticles").GetComponent<ParticleSystem>();
		standbyParticles = this.transform.Find("Particles").transform.Find("StandbyParticles").GetComponent<ParticleSystem>();
		leaksParent = this.transform.Find("Particles").transform.Find("Leaks").gameObject;
		aud = this.GetComponent<AudioSource>();
		LockLeft = LockLeftButtons();
		LockRight = LockRightButtons();
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (hasBeenTriggered) {
			return;
		}
		//increase when a goo enters
		if (other.tag == "Goo" && other.name != "Meeny" && other.name != "FifthGoo") {
			// Each collider is counted once, so repeated enter events from the same goo cannot
			// raise the count twice.
			if (colliders.Contains(other) == false) {
				colliderCount++;
				colliders.Add(other);
			}
			other.SendMessage("PlayAnimation", "happy_jump", SendMessageOptions.DontRequireReceiver);
			// The clear is tested only here. Goos already inside when isActive turns true are
			// counted, but the clear waits for the next goo to enter.
			if (colliderCount >= triggerLimit && isActive == true) {
				LevelClear();
			}
		}
	}

	/// <summary>
	/// Runs once: hasBeenTriggered, set below, makes both trigger handlers return early, and
	/// EndSequence plays out the exit.
	/// </summary>
	void LevelClear() {
		//activate events on levelclear
		ActivateObjects();
		SendAnalytics();
		DataStorage.PassLevel(Application.loadedLevelName);

		//play celebratory particles and animation for goos
	    foreach (GameObject g in Goos)
	    {
	        // Every Goos entry needs a GooReactionScript, since the result is used unchecked.
	        GooReactionScript goo = g.GetComponent<GooReactionScript>();

	        goo.DisableSound();
			goo.DisableTouch();
	        goo.GoalCelebration();
	    }

		//lets enable fireworks too
		if (fireworks != null) {
			// Detached, set to unit scale and placed at the camera's x and y with z 0 before being
			// shown.
			fireworks.transform.parent = null;
			fireworks.transform.localScale = new Vector3(1f, 1f, 1f);
			fireworks.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
			fireworks.SetActive(true);
		}
		hasBeenTriggered = true;
		StartCoroutine("EndSequence");
	}
	
	/// <summary>
	/// Timeline from LevelClear: the powering particles start at once. At 1 s come the activation
	/// sound, the goo touch shutdown and the standby emission stop. At 2.5 s the goos are hidden,
	/// the shutdown sound plays and the top-level audio stops. At 4.5 s the camera gets ShowMenu
	/// and Fanfare starts.
	/// </summary>
	IEnumerator EndSequence() {
		poweringParticles.Play();
		yield return new WaitForSeconds(1);
		aud.PlayOneShot(activationSound);
		foreach (GameObject g in Goos) {
			g.SendMessage("DisableTouch");
		}
		standbyParticles.enableEmission = false;
		yield return new WaitForSeconds(1.5f);
		//fade Goo
		foreach (GameObject g in Goos) {
			g.SetActive(false);
		}
		activationParticles.Play();
		aud.PlayOneShot(shutDownSound);
	    topLevelTransform.GetComponent<AudioSource>().Stop();
		
		//show results screen
		yield return new WaitForSeconds(2);
		Camera.main.gameObject.SendMessage("ShowMenu");
		StartCoroutine("Fanfare");
	}
	
	void FadeAllGoos() {
	}

	IEnumerator Fanfare() {

		yield return new WaitForSeconds(.5f);
		// Plays the AudioSource's assigned clip half a second after the menu appears.
		if (this.GetComponent<AudioSource>()) {
			this.GetComponent<AudioSource>().Play();
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (hasBeenTriggered) {
			return;
		}
		// Exit checks only the tag, but Meeny and FifthGoo were never added, so Contains leaves
		// the count unchanged for them.
		if (other.tag == "Goo") {
		//decrease when a goo exits
			if (colliders.Contains(other) == true) {
				colliderCount--;
				colliders.Remove(other);
			}
			other.SendMessage("StopAnimation", SendMessageOptions.DontRequireReceiver);
			other.SendMessage("StopGoalJump", SendMessageOptions.DontRequireReceiver);
		}
	}

	void ActivateObjects() {
		//the objects that are being told about the level clear
		for (int i = 0; i < objectsToActivate.Length; i++) {
			// A null entry throws, and a target without Activate makes SendMessage log an error
			// because a receiver is required by default.
			objectsToActivate[i].SendMessage("Activate");
		}
	}

	IEnumerator Wait() {
		yield return new WaitForSeconds(1);
		//tell the camera script we are done and to show the MENU
		Camera.main.gameObject.SendMessage("ShowMenu");
		yield return new WaitForSeconds(5);
		foreach (GameObject g in Goos) {
			g.SetActive(false);
		}
	}
	
	void ActivateLight1() {
	    // Skips when this light's pair is locked, the light is already on or the teleporter is
	    // active. Lights 1 and 3 check the left side.
	    if (leftSideActive || lightStates[0] == 1 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light1").transform.Find("CastleTeleportLightOn").gameObject.SetActive(true);
		lightStates[0] = 1;
		CheckTeleportActivation();
	}
	
	void ActivateLight2() {
		// Lights 2 and 4 check the right side. Otherwise this matches ActivateLight1.
		if (rightSideActive || lightStates[1] == 1 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light2").transform.Find("CastleTeleportLightOn").gameObject.SetActive(true);
		lightStates[1] = 1;
		CheckTeleportActivation();
	}
	
	void ActivateLight3() {
		if (leftSideActive || lightStates[2] == 1 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light3").transform.Find("CastleTeleportLightOn").gameObject.SetActive(true);
		lightStates[2] = 1;
		CheckTeleportActivation();
	}
	
	void ActivateLight4() {
		if (rightSideActive || lightStates[3] == 1 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light4").transform.Find("CastleTeleportLightOn").gameObject.SetActive(true);
		lightStates[3] = 1;
		CheckTeleportActivation();
	}
	
	void DeactivateLight1() {
		// No activation check follows, since switching a light off cannot complete a pair or all
		// four.
		if (leftSideActive || lightStates[0] == 0 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light1").transform.Find("CastleTeleportLightOn").gameObject.SetActive(false);
		lightStates[0] = 0;
	}
	
	void DeactivateLight2() {
		if (rightSideActive || lightStates[1] == 0 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light2").transform.Find("CastleTeleportLightOn").gameObject.SetActive(false);
		lightStates[1] = 0;
	}
	
	void DeactivateLight3() {
		if (leftSideActive || lightStates[2] == 0 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light3").transform.Find("CastleTeleportLightOn").gameObject.SetActive(false);
		lightStates[2] = 0;
	}
	
	void DeactivateLight4() {
		if (rightSideActive || lightStates[3] == 0 || isActive) {
			return;
		}
		this.transform.Find("Lights").transform.Find("Light4").transform.Find("CastleTeleportLightOn").gameObject.SetActive(false);
		lightStates[3] = 0;
	}
	
	IEnumerator LockLeftButtons() {
		// After a hundredth of a second, sends ActivateAndLock to every direct child of ButtonSet1
		// and ButtonSet3.
		yield return new WaitForSeconds(.01f);
		Transform set = buttonParent.transform.Find("ButtonSet1");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
		set = buttonParent.transform.Find("ButtonSet3");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
	}
	
	IEnumerator LockRightButtons() {
		yield return new WaitForSeconds(.01f);
		Transform set = buttonParent.transform.Find("ButtonSet2");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
		set = buttonParent.transform.Find("ButtonSet4");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
	}

    IEnumerator WaitForPowering()
    {
        // The delay is the length of the top-level object's default animation clip plus 4.5
        // seconds, so a 3 s clip gives 7.5 s.
        yield return new WaitForSeconds(topLevelTransform.gameObject.GetComponent<Animation>().clip.length + 4.5f);
		PowerTeleport();
    }
	
	void PowerTeleport() {
		leaksParent.SetActive(true);
		if (poweringParticles) {
			poweringParticles.Play();
		}
		if (standbyParticles) {
			standbyParticles.Play();
		}
		DisableAllParticles();
		aud.PlayOneShot(activationSound);
        meeney.SendMessage("FadeMeeney");
		// LockButtons already ran in CheckTeleportActivation, and it runs again here after the
		// powering delay.
		LockButtons();
	}
	
	void LockButtons() {
		foreach (CogControllerScript controller in gearsToDeactivate) {
			controller.LockTriggersOnActivation = false;
		}
		Transform set = buttonParent.transform.Find("ButtonSet2");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
		set = buttonParent.transform.Find("ButtonSet4");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
		set = buttonParent.transform.Find("ButtonSet1");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
		set = buttonParent.transform.Find("ButtonSet3");
		foreach (Transform t in set) {
			t.SendMessage("ActivateAndLock");
		}
	}

	void DisableAllParticles() {
		for (int i = 0; i < particlesToDisable.Length; i++) {
			// Empty slots and objects without a ParticleSystem are skipped.
			if (particlesToDisable[i] == null) {
				continue;
			}
			ParticleSystem particles = particlesToDisable[i].GetComponent<ParticleSystem>();
			if(particles != null) {
				particles.Stop();
			}
		}
	}

	void CheckTeleportActivation() {
		if (isActive) {
			return;
		}
		int total = 0;
		for (int i = 0; i < lightStates.Length; i++) {
			total += lightStates[i];
		}
		// With lights 1, 2 and 3 lit the total is 3, so only the pair checks run. Lights 1 and 3
		// lock the left buttons, and leftSideActive then keeps both lights from changing.
		if (total == 4) {
            topLevelTransform.gameObject.SendMessage("AllLightsLit");
            meeney.gameObject.SendMessage("AllLightsLit");
			LockButtons();
			//During the animation stop buttons from being pressed ie lock them
			StartCoroutine("WaitForPowering");
			// Once set, every light handler and any further check returns early.
			isActive = true;
		} else {
			//lock a set of buttons, or create a sequence fix so that it is solvable still
			if (lightStates[0] == 1 && lightStates[2] == 1) {
				StartCoroutine(LockLeft);
				leftSideActive = true;
			}
			if (lightStates[1] == 1 && lightStates[3] == 1) {
				rightSideActive = true;
				StartCoroutine(LockRight);
			}
		}
	}
	
	void SendAnalytics() {
		finishTime = Time.time;
		// Seconds since this script's Start, sent as the level-clear event value.
		float finalTime = finishTime - startTime;
		if (Application.loadedLevelName == "castle_51") {
			// Only on castle_51, the castle collectables count divided by 20 is sent, so 15 gives
			// 0.75.
			GameAnalytics.NewDesignEvent("Levels:WorldClear:CollectedCrystals:" + Application.loadedLevelName, DataStorage.CollectablesCollected("castle")/20f); 
		}
		GameAnalytics.NewDesignEvent("Levels:LevelClear:Castle:" + Application.loadedLevelName, finalTime); 
	}
}
