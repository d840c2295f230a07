/*
 * Drives a machine's sigil glow and its child leak effects. Start caches the glow objects under
 * the Sigil child, every LeakScript in the children and an optional AudioSource, so Activate and
 * Deactivate need Start to have run. Activating lights the glow, eases the animation in and stops
 * the leaks. Deactivating reverses each step and restarts the leaks.
 */
using UnityEngine;

public class SteamMachineScript : MonoBehaviour {
    GameObject glowBrightObject;
    GameObject activeGlowObject;
    Animation activeGlowAnimation;
    LeakScript[] leakScripts;
    public AudioClip ventOpenSound;
    public AudioClip ventCloseSound;
    AudioSource aud;

    // Use this for initialization
    void Start () {
        glowBrightObject = transform.Find("Sigil").transform.Find("PassiveGlowBright").gameObject;
        activeGlowObject = transform.Find("Sigil").transform.Find("ActiveGlow").gameObject;
        activeGlowAnimation = activeGlowObject.GetComponent<Animation>();
        leakScripts = GetComponentsInChildren<LeakScript>();
        aud = GetComponent<AudioSource>();
	}

    void Activate ()
    {
        glowBrightObject.SetActive(true);
        activeGlowAnimation.Play ("button_ease_in");
        StopLeaks ();
    }

    void Deactivate ()
    {
        glowBrightObject.SetActive(false);
        activeGlowAnimation.Play ("button_ease_out");
        PlayLeaks ();
    }

    void PlayLeaks ()
    {
        for (int i = 0; i < leakScripts.Length; i++) {
            leakScripts[i].Play ();
        }
        // The sound is skipped when this object has no AudioSource, but the leaks above still
        // start; PlayOneShot lets it overlap any sound already playing.
        if (aud)
            aud.PlayOneShot (ventOpenSound);
    }

    void StopLeaks ()
    {
        for (int i = 0; i < leakScripts.Length; i++) {
            leakScripts[i].StopLoop ();
        }
        if (aud)
            aud.PlayOneShot (ventCloseSound);
    }
}
