/*
 * A wall that breaks in stages. The first SturdyGoo touch cracks it, the next breaks it, and
 * FifthGoo or Meeny break it at once. stage holds the progress and sturdy holds the goo that
 * caused it. When sturdy is set the break is delayed through the BreakUtil coroutine; otherwise it
 * happens at once. Both paths swap the stage objects, play effects and a camera shake and turn off
 * the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakableWallScript : MonoBehaviour {
    public float pushbackForce = 100f;

    public float breakWaitTime = 1f;

    /// <summary>
    /// Progress through the states: 1 whole, 2 cracked, 3 broken.
    /// </summary>
    protected int stage = 1;
    public AudioClip crackingSound;
    public AudioClip breakingSound;
    protected ParticleSystem breakPsys;
    protected ParticleSystem crackPsys;
    protected ParticleSystem preBreakPsys;

	public GameObject stage1_Object;
	public GameObject stage2_Object;
	public GameObject stage3_Object;

    protected GameObject sturdy;
    protected GameObject breakingEffect1;
    protected GameObject breakingEffect2;

    protected AudioSource aud;
    protected BoxCollider2D col;
    protected ShakeParentScript shakeScript;
    public bool flipEffectsBasedOnDirection;
	
	// Use this for initialization
	void Start () {
        aud = GetComponent<AudioSource>();
		col = GetComponent<BoxCollider2D>();

		shakeScript = Camera.main.GetComponent<ShakeParentScript>();
        breakPsys = transform.Find("BreakEffect").GetComponent<ParticleSystem>();
        crackPsys = transform.Find("CrackEffect").GetComponent<ParticleSystem>();
        preBreakPsys = transform.Find("PreBreakEffect").GetComponent<ParticleSystem>();
	}

    protected void OnTriggerEnter2D(Collider2D other) {
        if (other.name == "SturdyGoo") {
            if (sturdy == null) {
                sturdy = other.gameObject;
            }

            // Checking stage 2 first matters: Crack moves stage to 2, and the reverse order would
            // crack and break the wall on one touch.
            if (stage == 2) {
                Break();
            }

            if (stage == 1) {
                Crack();
            }
        } else {
            // A non-sturdy contact forgets the stored goo, so a break it starts is immediate.
            sturdy = null;
            if (other.name == "FifthGoo" || other.name == "Meeny") {
                Break();
            }
        }
    }

    protected void Crack() {
        if (flipEffectsBasedOnDirection) {
            // If the goo is closer to the point one unit along the wall's up axis than to the
            // point one unit against it, the crack effect is rotated 180° about X so it faces the
            // other way.
            if ((transform.position + transform.up.normalized - sturdy.transform.position).magnitude < (transform.position - transform.up.normalized - sturdy.transform.position).magnitude) {
                crackPsys.gameObject.transform.Rotate(180f, 0f, 0f);
            } else {

            }
        }
		if (sturdy) {
            sturdy.SendMessage("PlaySound", "ButtonPressed");
        }
        crackPsys.Play();

        Vector2 dir = sturdy.transform.position - transform.position;
        // Pushes the goo away from the wall's centre with a force of pushbackForce.
        sturdy.SendMessage("NudgeRaw", dir.normalized * pushbackForce);

		stage2_Object.SetActive(true);
		stage1_Object.SetActive(false);

        aud.clip = crackingSound;
		aud.Play();
		
		shakeScript.Shake(1.5f);

		stage = 2;
	}

	protected void Break() {
		// Stage 3 is set before any delay, so contacts during the delayed break cause nothing
		// more.
		stage = 3;
		
		if (sturdy && flipEffectsBasedOnDirection) {
            if ((transform.position + transform.up.normalized - sturdy.transform.position).magnitude < (transform.position - transform.up.normalized - sturdy.transform.position).magnitude) {
				breakPsys.gameObject.transform.Rotate(180f, 0f, 0f);
				stage3_Object.transform.Rotate(180f, 0f, 0f);
			} else {
				
			}
		}
		if (sturdy) {
            // A break started by sturdy goo waits breakWaitTime inside BreakUtil; the else branch
            // does the same steps without waiting.
            StartCoroutine("BreakUtil");
        } else
        {
            breakPsys.Play();
            stage1_Object.SetActive(false);
            stage2_Object.SetActive(false);
            stage3_Object.SetActive(true);
            GameObject audioObject = new GameObject();
            aud.clip = breakingSound;
            aud.Play();

            shakeScript.Shake(1.5f);

            col.enabled = false;
        }
	}

    protected virtual IEnumerator BreakUtil() {
        preBreakPsys.Play();
        // Passes the wait to the goo before the pause so its reaction and the break take the same
        // time.
        sturdy.SendMessage("SturdyWallBreak", breakWaitTime);

        yield return new WaitForSeconds(breakWaitTime);

        breakPsys.Play();
        stage1_Object.SetActive(false);
        stage2_Object.SetActive(false);
        stage3_Object.SetActive(true);
        GameObject audioObject = new GameObject();
        aud.clip = breakingSound;
        aud.Play();

        shakeScript.Shake(1.5f);

        // Turning off the collider stops further trigger contacts with the broken wall.
        col.enabled = false;
    }
}
