/*
 * Makes a leaf vanish on its first BouncyGoo contact: it plays its sound, emits three particles,
 * hides the sprite, tells an optional target trigger via LeafExit, and deactivates itself 0.8 s
 * later. TriggerObject sets that target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeafCollision : MonoBehaviour
{
    private bool isHit;
    private ParticleSystem particleSystem;

    private SpriteRenderer renderer;

    private AudioSource aud;

    private GameObject targetTrigger;
    
    // Start is called before the first frame update
    void Start()
    {
        particleSystem = GetComponentInChildren<ParticleSystem>();
        renderer = GetComponent<SpriteRenderer>();
        aud = GetComponent<AudioSource>();
    }

    IEnumerator DelayedLayerChange()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.layer = 14;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            // isHit is never reset, so later contacts during the 0.8 s before deactivation do
            // nothing.
            if (!isHit)
            {
                // Skipped when there is no AudioSource or it is already playing; the pitch is
                // random between 0.8 and 1.
                if (aud && !aud.isPlaying)
                {
                    aud.pitch = Random.Range(.8f, 1);
                    aud.Play();
                }
                isHit = true;
                particleSystem.Emit(3);
                renderer.enabled = false;
                if (targetTrigger) { targetTrigger.SendMessage("LeafExit"); }
                Invoke("KillMe", 0.8f);
            }
        }
    }



    public void TriggerObject(GameObject triggerObject)
    {
        targetTrigger = triggerObject;
    }

    void KillMe()
    {

        gameObject.SetActive(false);
    }
}
