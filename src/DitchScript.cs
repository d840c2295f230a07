//Attach this to Ditch04_Collider object; handles boulder fill logic
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DitchScript : MonoBehaviour
{
    public GameObject fillSprites; //the sprites that appear on top of realistic ditch background
    public ParticleSystem fillEffect;
    private Rigidbody2D bouncyRigidbody;
    private bool bouncyPresent = false;
    private Vector2 bouncyEntryPoint;

    public AudioClip fillSound; 
    private AudioSource aud;

    public GameObject jumptrack1;
    public GameObject jumptrack2;
    public float jumpForceMultiplier = 1f; 

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    //when Bouldie enters (cut off by boulder collider)
    private void OnTriggerEnter2D(Collider2D other) {
        //damage by spider
        if (other.tag == "Goo" && other.name != "BouncyGoo")
        {
            other.SendMessage("PlaySound", "Web", SendMessageOptions.DontRequireReceiver);
            //spider animation
            other.gameObject.SendMessage("PlayAnimation", "spider", SendMessageOptions.DontRequireReceiver);
        }

        //if a boulder falls in, the boulder fills the ditch
        if (other.tag == "Boulder")
        {
            FillTheDitch(other.gameObject);
        }
    }

    void FillTheDitch(GameObject boulderObject)
    {
        // Colliders are collected from the boulder's parent, so the boulder needs a parent; every
        // PolygonCollider2D under that parent is switched off, not just this one.
        PolygonCollider2D[] boulderColliders = boulderObject.transform.parent.GetComponentsInChildren<PolygonCollider2D>();
        foreach ( PolygonCollider2D bc in boulderColliders)
        {
            bc.enabled = false; //turn off boulder after it impacts platform
        }

        StartCoroutine(FadeBoulder(boulderObject.GetComponent<SpriteRenderer>()));
        // The ditch's own z keeps the aim direction flat in the 2D plane.
        Vector3 pointAt = new Vector3(boulderObject.transform.position.x, boulderObject.transform.position.y, transform.position.z);
        fillEffect.transform.LookAt(pointAt);
        // LookAt overwrites the rotation, so this extra turn must come after it.
        fillEffect.transform.Rotate(0, 90, -90);
        fillEffect.Play();

        // Throws if no child is named "BlockingCollider".
        GameObject blockingCollider = transform.Find("BlockingCollider").gameObject;
        blockingCollider.SetActive(false);
        // Turning off this trigger stops later arrivals from filling the ditch again.
        GetComponent<Collider2D>().enabled = false;   
        //play fill sound
        if (aud && fillSound) aud.PlayOneShot(fillSound);
        //disable the jumping track too
        jumptrack1.SetActive(false);
        jumptrack2.SetActive(false); 
    }

    //fades boulder, then displays fillSprites
    IEnumerator FadeBoulder(SpriteRenderer rend)
    {
        float t = 0f;
        float duration = .5f; 
        while (t < 1)
        {
            rend.color = Color.Lerp(Color.white, Color.clear, t);
            // With duration 0.5, t reaches 1 after about half a second.
            t += Time.deltaTime / duration;
            yield return new WaitForEndOfFrame();
        }
        // Fill sprites appear only once the fade ends.
        fillSprites.SetActive(true);
    }
}
