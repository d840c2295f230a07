/*
 * A barrier that covers objectToBlock, fades out when fire touches it and can grow back. It tells
 * the blocked object when it is covered or uncovered, either through LeafEnter/LeafExit messages
 * or by freezing rigidbodies. Fire and goo contacts are counted so regrowth waits until both are
 * gone. Disappear and Appear share the isActive flag so each runs only once per cycle, and both
 * fade the sprite with the ColorLerp coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockingGrowthScript : MonoBehaviour {
    public float regrowTime;
    public bool goosBlockRegrow;

	public GameObject objectToBlock;
    /// <summary>
    /// Number of fires overlapping right now; EnteredFire and LeftFire must be called in pairs for
    /// regrowth to resume.
    /// </summary>
    private int fireCount;
    private SpriteRenderer rend;
    private Color startColour;
    private AudioSource aud;
    public AudioClip disappearSound;
    public AudioClip appearSound;
    public AudioClip collisionSound;
    private ParticleSystem disappearPsys;
    private ParticleSystem appearPsys;

    /// <summary>
    /// Goo colliders currently inside the trigger; when goosBlockRegrow is set, a non-empty list
    /// holds off regrowth.
    /// </summary>
    private ArrayList gooList;


    private bool isActive = true;

	// Use this for initialization
	void Start () {        
        rend = GetComponent<SpriteRenderer>();
        aud = GetComponent<AudioSource>();
        appearPsys = transform.Find("AppearEffect").GetComponent<ParticleSystem>();
        disappearPsys = transform.Find("DisappearEffect").GetComponent<ParticleSystem>();
        startColour = rend.color;

        if (objectToBlock) {
            // Draws one sorting step above the blocked object's first child sprite so the barrier
            // covers it, for example order 3 becomes 4.
            rend.sortingOrder = objectToBlock.GetComponentInChildren<SpriteRenderer>().sortingOrder + 1;
        }
        gooList = new ArrayList();
        // The barrier starts active, so the target is blocked from the first frame.
        BlockObject();
	}

    void BlockObject() {
        if (objectToBlock == null)
            return;

        // The kind of target is chosen by substring of its name; a name holding both "Trigger" and
        // "Boulder" gets both treatments.
        if (objectToBlock.name.Contains("Trigger")) {
            objectToBlock.SendMessage("LeafEnter");
        }
        if( objectToBlock.name.Contains("Boulder")) {
            Rigidbody2D[] rigidBodies = objectToBlock.GetComponentsInChildren<Rigidbody2D>();
            foreach (Rigidbody2D rb in rigidBodies) {
                // FreezeAll stops boulder pieces from moving or rotating while covered.
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
    }

    void UnblockObject() {
        if (objectToBlock == null)
            return;

        if (objectToBlock.name.Contains("Trigger")) {
            objectToBlock.SendMessage("LeafExit");
        }
        if( objectToBlock.name.Contains("Boulder")) {
            Rigidbody2D[] rigidBodies = objectToBlock.GetComponentsInChildren<Rigidbody2D>();
            foreach (Rigidbody2D rb in rigidBodies) {
                // On release only rotation stays frozen, so the pieces can move again.
                rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }
    public void EnteredFire() {
        fireCount++;
        // Every fire entry calls Disappear, but the isActive guard lets only the first one start
        // the fade and the regrow timer.
        Disappear();
    }

    public void LeftFire() {
        fireCount--;
    }

    void Disappear() {
        if (!isActive)
            return;

        isActive = false;
        StartCoroutine(ColorLerp(startColour, new Color(startColour.r, startColour.g, startColour.b, 0), 1.5f));
        UnblockObject();

        if (disappearPsys != null) {
            disappearPsys.Play();
        }

        if (aud && disappearSound) {
            aud.pitch = 0.6f;
            aud.PlayOneShot(disappearSound);
        }
        // With regrowTime of zero or less the barrier stays gone for good.
        if (regrowTime > 0)
            StartCoroutine(AppearTimer());
    }

    IEnumerator AppearTimer() {
        yield return new WaitForSeconds(regrowTime);
        // After the fixed delay, regrowth is polled every 0.5 s until no fire overlaps and, if
        // goosBlockRegrow is set, no goo remains. With regrowTime 3 and a fire leaving at 4.2 s,
        // Appear runs at about 4.5 s.
        while ( fireCount > 0 || (goosBlockRegrow && gooList.Count > 0)) {
            yield return new WaitForSeconds(0.5f);
        }
        Appear();
    }

    private void Appear() {
        if (isActive)
            return;

        isActive = true;
        StartCoroutine(ColorLerp(new Color(startColour.r, startColour.g, startColour.b, 0), startColour, 1.5f));
        if (disappearPsys != null) {
            appearPsys.Play();
        }

        if (aud && appearSound) {
            aud.pitch = 0.7f;
            aud.PlayOneShot(appearSound);
        }

        BlockObject();
    }

    /// <summary>
    /// Fades rend.color by advancing t by deltaTime / time each frame; with time 1.5 at 60 fps that
    /// takes about 90 frames. Color.Lerp clamps t, so the final overshoot lands exactly on the end
    /// colour.
    /// </summary>
    IEnumerator ColorLerp(Color start, Color end, float time) {
        float t = 0f;
        float fadeDuration = time;
        Color startColour = start;
        Color endColour = end;
        while (t < 1) {
            t += Time.deltaTime / fadeDuration;
            rend.color = Color.Lerp(startColour, endColour, t);
            yield return new WaitForEndOfFrame();
        }

    }

    void OnTriggerEnter2D(Collider2D col) {
        // Each goo collider is recorded only once, and while it stays inside its drag is set to
        // 100.
        if (col.tag == "Goo" && !gooList.Contains(col)) {
            gooList.Add(col);
            appearPsys.Emit(8);
            if (aud && collisionSound) {
                aud.pitch = 0.86f;
                aud.PlayOneShot(collisionSound);
            }
            col.SendMessage("SetDrag", 100f);
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.tag == "Goo" && gooList.Contains(col)) {
            gooList.Remove(col);
            // Gives the goo back its drag when it leaves, which pairs with the SetDrag call on
            // entry.
            col.SendMessage("SetOriginalDrag");
        }
    }
}
