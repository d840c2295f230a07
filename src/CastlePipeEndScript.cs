/*
 * Uses the order in which an outer and an inner trigger fire to tell a pipe entry from a pipe
 * exit. On each one it messages the GooeyGoo object at once and plays the sound, plus particles on
 * exit, after pauseTime. previousTripped holds the last trigger hit: 1 after outer, 2 after inner
 * and 0 after the nullifier. Outer then inner counts as an entry, and inner then outer counts as
 * an exit.
 */
using UnityEngine;
using System.Collections;

public class CastlePipeEndScript : MonoBehaviour {

    private GameObject gooey;
    public GameObject particlesObject;
    private ParticleSystem psys;
    private AudioSource aud;
    public AudioClip entrySound;
    public AudioClip exitSound;
    /// <summary>
    /// Starts at 0, so the first trigger hit after load only records its side and plays nothing.
    /// </summary>
    private int previousTripped;

    public float pauseTime = 0.3f;

	// Use this for initialization
	void Start () {
        gooey = GameObject.Find("GooeyGoo");
        psys = particlesObject.GetComponent<ParticleSystem>();
        aud = GetComponent<AudioSource>();
	}
	

    void InnerColliderTripped()
    {
        if (previousTripped == 1)
        {
            StartCoroutine(DelayedEnterEffects());
            // The message goes out immediately with pauseTime as its argument, while the coroutine
            // holds back the sound by that same delay.
            SendEnterMessage(pauseTime);
        }
        previousTripped = 2;
    }

    void OuterColliderTripped()
    {
        if (previousTripped == 2)
        {
            StartCoroutine(DelayedExitEffects());
            SendExitMessage(pauseTime);
        }
        previousTripped = 1;
    }

    public void SendExitMessage(float delay)
    {
        gooey.SendMessage("GooeyExitPipe", delay);
    }

    public void SendEnterMessage(float delay)
    {
        gooey.SendMessage("GooeyEnterPipe", delay);
    }

    IEnumerator DelayedExitEffects()
    {
        yield return new WaitForSeconds(pauseTime);
        aud.PlayOneShot(exitSound);
        psys.Play();
    }

    IEnumerator DelayedEnterEffects()
    {
        yield return new WaitForSeconds(pauseTime);
        aud.PlayOneShot(entrySound);
    }


    void NullifierTripped()
    {
        // Resetting to 0 means the next trigger, from either side, only records its side and fires
        // nothing.
        previousTripped = 0;
    }
}
