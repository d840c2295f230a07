/*
 * Reacts when a collider touches the web, at most once per cooldown. It plays a random clip, tells
 * the other object to play its web sound and react to this transform, and emits particles for
 * BouncyGoo.
 */
using UnityEngine;

public class WebHitIndicationScript : MonoBehaviour {
    public int emissionCount;
    GameObject particlesystemObject;
    ParticleSystem pSys;
    public float cooldownTime;
    float lastTime;
    public AudioClip[] audClips;
    AudioSource aud;

    // Use this for initialization
    void Start () {
        pSys = GetComponent<ParticleSystem> ();
        aud = GetComponent<AudioSource> ();
	}

    void OnTriggerEnter2D (Collider2D other)
    {
        // For example, with cooldownTime 0.5 and a hit at 2.0 seconds, every contact before 2.5
        // seconds is ignored entirely.
        if (Time.time < lastTime + cooldownTime)
            return;
        // A new clip is picked only when none is playing, so rapid hits don't cut a sound short.
        if (aud && !aud.isPlaying) {
            // The integer Range excludes its upper bound, so the index runs from 0 to Length - 1.
            aud.clip = audClips[Random.Range (0, audClips.Length)];
            aud.Play ();
        }
        lastTime = Time.time;
        other.SendMessage ("PlaySound", "Web", SendMessageOptions.DontRequireReceiver);
        other.gameObject.SendMessage("ReactToWeb", transform);
        if (other.name == "BouncyGoo") {
            pSys.Emit (emissionCount);
        }
    }

    void OnEnable ()
    {
        if (pSys != null) {
            pSys.Clear (true);
        }
    }
}
