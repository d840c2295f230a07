/*
 * Drives the closing teleport sequence. AllLightsLit waits five seconds through a coroutine, then
 * plays the activation animation at once, queues the looping-on animation after it and makes every
 * object whose name starts with Glow blink. PlaySound and PlayLoopSound play clips on the shared
 * AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C21EndAnimationScript : MonoBehaviour {
    public GameObject[] animationObject;

    private Animation anim;
    private AudioSource aud;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animation>();
        aud = GetComponent<AudioSource>();
	}

    private void AnimateObjects()
    {
        // PlayNow starts the activation clip right away, and the second PlayQueued call runs
        // CastleTeleportOn only after it ends.
        anim.PlayQueued("CastleTeleportActivation", QueueMode.PlayNow);
        anim.PlayQueued("CastleTeleportOn");
        for (int i = 0; i < animationObject.Length; i++) {
            if (animationObject[i].name.StartsWith("Glow")) {
                animationObject[i].GetComponent<Animation>().Play("button_blink_with_teleport");

            }

        }
    }

    private void AllLightsLit()
    {
        StartCoroutine("WaitForPumps");
    }

    private IEnumerator WaitForPumps()
    {
        yield return new WaitForSeconds(5f);
        AnimateObjects();
        
    }

    public void PlaySound(AudioClip sound) {
        aud.PlayOneShot(sound);
    }

    /// <summary>
    /// Replaces the source's clip and loops it until stopped, unlike PlaySound, which overlays a
    /// one-shot.
    /// </summary>
    public void PlayLoopSound(AudioClip sound) {
        aud.clip = sound;
        aud.loop = true;
        aud.Play();
    }

}
