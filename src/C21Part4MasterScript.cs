/*
 * Runs the fourth part of the castle 21 scene. It plays the opening animation and, when the
 * crystal is placed, closes both gear doors, enables every button and removes the failsafe
 * collider. When all lights are lit it speeds up the gears; FadeMeeney stops the doors and, after
 * a short pause, turns off the stun area, the FifthGoo child and the music. Both door controllers
 * are driven by messages in pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C21Part4MasterScript : MonoBehaviour {
	public GameObject doorGearControllerLeft;
	public GameObject doorGearControllerRight;
	public GameObject failsafeCollider;
	public GameObject[] buttons;
	public AudioClip crystalSound;
	public GameObject[] meeneyObjectsToFade;
	public GameObject stunArea;
	private AudioSource aud;

	private Animation anim;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animation>();
		aud = GetComponent<AudioSource>();
	}

	private void Activate()
	{
		StartPart4();
	}

	public void StartPart4()
	{
		anim.Play("castle_21_meeny5");
	}

	public void CrystalInPlace()
	{
		aud.PlayOneShot(crystalSound);
		CloseTheDoors();
		EnableButtons();
		if (failsafeCollider) {
			failsafeCollider.SetActive(false);
		}
	}

	public void CloseTheDoors()
	{
		doorGearControllerLeft.SendMessage("OverrideActivation");
		doorGearControllerRight.SendMessage("OverrideActivation");
	}

	public void StopTheDoors()
	{
		doorGearControllerLeft.SendMessage("OverrideDoorStop");
		doorGearControllerRight.SendMessage("OverrideDoorStop");

	}

	private void EnableButtons()
	{
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].SendMessage("EnableButton");
		}
	}

	private void AllLightsLit()
	{
		// Speeds both door gears up to 12 in opposite directions.
		ChangeGearSpeed(12f);
	}

	private void ChangeGearSpeed(float newSpeed)
	{
		doorGearControllerLeft.SendMessage("ChangeGearSpeed", newSpeed);
		// The right controller gets the negated speed so the two gears turn against each other,
		// for example 12 and -12.
		doorGearControllerRight.SendMessage("ChangeGearSpeed", -newSpeed);
	}

	private void FadeMeeney()
	{
		transform.SendMessage("Growl");
		gameObject.SendMessage("LockDefaultEyes");
		StartCoroutine("WaitForDisable");
	}

	private IEnumerator WaitForDisable()
	{
		StopTheDoors();
		// The doors are stopped first, then the stun area and FifthGoo are turned off 0.1 s later.
		yield return new WaitForSeconds(0.1f);
		stunArea.SetActive(false);
		transform.Find("FifthGoo").gameObject.SetActive(false);
		// DontRequireReceiver means a Music object without FadeOutMeeneyMusic gives no error, but
		// an object named Music must still exist for Find to return it.
		GameObject.Find("Music").SendMessage("FadeOutMeeneyMusic", SendMessageOptions.DontRequireReceiver);
	}
}
