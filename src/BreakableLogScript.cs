/*
 * A log that breaks in stages. The first SturdyGoo touch cracks it, the next touch breaks it, and
 * FifthGoo or Meeny break it at once. stage holds the progress and sturdy holds the goo that
 * caused it. A break caused by sturdy goo is delayed through BreakUtil and tells that goo about
 * the wait; other breaks happen at once. On breaking, the three stage objects are swapped, effects
 * and a camera shake play, the collider is turned off and child pipe ends are told to exit and
 * then hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakableLogScript : MonoBehaviour {
    public float pushbackForce = 100f;

    public float breakWaitTime = 1f;

    /// <summary>
    /// 1 = whole, 2 = cracked, 3 = broken; Crack and Break are the only writers.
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
    private CastlePipeEndScript[] pipeEnds;
	
	// Use this for initialization
	void Start () {
        aud = GetComponent<AudioSource>();
		col = GetComponent<BoxCollider2D>();

		shakeScript = Camera.main.GetComponent<ShakeParentScript>();
        breakPsys = transform.Find("BreakEffect").GetComponent<ParticleSystem>();
        crackPsys = transform.Find("CrackEffect").GetComponent<ParticleSystem>();
        preBreakPsys = transform.Find("PreBreakEffect").GetComponent<ParticleSystem>();

        pipeEnds = GetComponentsInChildren<CastlePipeEndScript>();
	}

    protected void OnTriggerEnter2D(Collider2D other) {
        if (other.name == "SturdyGoo") {
            if (sturdy == null) {
                sturdy = other.gameObject;
            }

            // Stage 2 is tested before stage 1 because Crack sets stage to 2; the reverse order
            // would crack and break the log on a single contact.
            if (stage == 2) {
                Break();
            }

            if (stage == 1) {
                Crack();
            }
        } else {
            // Any other collider clears sturdy, so a following Break takes the immediate path
            // without delay.
            sturdy = null;
            if (other.name == "FifthGoo" || other.name == "Meeny") {
                Break();
            }
        }
    }

    protected void Crack() {
        if (flipEffectsBasedOnDirection) {
            // Compares the distances from the goo to points one unit above and below the log along
            // its up axis; if the goo is nearer the upper point, the crack effect is turned 180°
            // about X.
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
        // Pushes the goo straight away from the log's centre with pushbackForce.
        sturdy.SendMessage("NudgeRaw", dir.normalized * pushbackForce);

		stage2_Object.SetActive(true);
		stage1_Object.SetActive(false);

        aud.clip = crackingSound;
		aud.Play();
		
		shakeScript.Shake(1.5f);

		stage = 2;
	}

	protected void Break() {
		// The stage is set first, so more contacts while the delayed break runs match neither
		// stage branch.
		stage = 3;
		
		if (sturdy && flipEffectsBasedOnDirection) {
            if ((transform.position + transform.up.normalized - sturdy.transform.position).magnitude < (transform.position - transform.up.normalized - sturdy.transform.position).magnitude) {
				breakPsys.gameObject.transform.Rotate(180f, 0f, 0f);
				stage3_Object.transform.Rotate(180f, 0f, 0f);
			} else {
				
			}
		}
		if (sturdy) {
            // With a sturdy goo, the break runs through the BreakUtil coroutine so the goo can
            // react during breakWaitTime.
            StartCoroutine("BreakUtil");
        } else
        {
            breakPsys.Play();
            stage1_Object.SetActive(false);
            stage2_Object.SetActive(false);
            stage3_Object.SetActive(true);
            HandlePipeActions();
            GameObject audioObject = new GameObject();
            aud.clip = breakingSound;
            aud.Play();

            shakeScript.Shake(1.5f);

            col.enabled = false;
        }
	}

    protected virtual IEnumerator BreakUtil() {
        preBreakPsys.Play();
        // Tells the goo how long the break will take before it happens.
        sturdy.SendMessage("SturdyWallBreak", breakWaitTime);

        yield return new WaitForSeconds(breakWaitTime);

        breakPsys.Play();
        stage1_Object.SetActive(false);
        stage2_Object.SetActive(false);
        stage3_Object.SetActive(true);
        HandlePipeActions();
        GameObject audioObject = new GameObject();
        aud.clip = breakingSound;
        aud.Play();

        shakeScript.Shake(1.5f);

        col.enabled = false;
    }

    /// <summary>
    /// Tells each CastlePipeEndScript found under the log in Start to exit with zero delay, then
    /// deactivates every direct child whose name contains "End".
    /// </summary>
    private void HandlePipeActions() {
        for (int i = 0; i < pipeEnds.Length; i++) {
            pipeEnds[i].SendExitMessage(0f);
        }

        foreach (Transform child in transform) {
            if (child.name.Contains("End")) {
                child.gameObject.SetActive(false);
            }
        }
    }
}
