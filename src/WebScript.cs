/*
 * A breakable web that BouncyGoo destroys on contact. Explode plays the sound on a temporary
 * object, fires a detached particle effect and, if restorable, detaches and shows the WebRestore
 * child before deactivating the web. Start must first cache the AudioSource, restore object and
 * particle system.
 */
using UnityEngine;

public class WebScript : MonoBehaviour {
    public AudioClip explosionSound;
    public GameObject explosionEffectObject;
    public GameObject webRestoreEffectObject;
    public AudioClip webRestoreSound;
    AudioSource aud;
    ParticleSystem explosionPsys;
    GameObject webRestoreObject;
    public bool webIsRestorable;

    // Use this for initialization
    void Start()
    {
        aud = GetComponent<AudioSource>();
        webRestoreObject = transform.Find("WebRestore").gameObject;
        explosionPsys = explosionEffectObject.GetComponent<ParticleSystem>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "BouncyGoo")
        {
            Explode();
            other.gameObject.SendMessage("PlaySound", "WallDestroyed");
        }
    }

    void Explode()
    {
        if (explosionSound)
        {
            // A separate object carries the sound because this web is deactivated at the end of
            // Explode, which would stop its own AudioSource; it is destroyed after the clip's
            // length.
            GameObject soundObject = new GameObject();
            soundObject.AddComponent<AudioSource>();
            soundObject.GetComponent<AudioSource>().clip = explosionSound;
            soundObject.GetComponent<AudioSource>().Play();
            Destroy(soundObject, explosionSound.length);
        }
        // Unparenting keeps the effect active and playing after the web below is deactivated.
        explosionEffectObject.transform.SetParent(null);
        explosionPsys.Play();
        if (webIsRestorable)
        {
            webRestoreObject.transform.SetParent(null);
            webRestoreObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    void PlayCreationSound()
    {
        aud.clip = webRestoreSound;

        aud.Play();
    }

    public void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so the particle system is still null and
        // clearing is skipped; Clear(true) also clears child systems.
        if (explosionPsys != null)
        {
            explosionPsys.Clear(true);
        }
    }
}
