/*
 * A shroom that ties itself to a StickyGoo with a spring and pushes other goos away. A Goo-tagged
 * object named StickyGoo that enters the trigger calls Stick, which connects the spring and makes
 * block dynamic. Any other goo gets Disgust and spider messages and a push of 500, at most once a
 * second. While the spring is on, Update unsticks when the goo gets too far away and removes the
 * shroom once it has moved destroyDistance from where it started.
 */
using UnityEngine;

public class ShroomScript : MonoBehaviour {
    public bool sendMessages;
    public float breakDistance = 1f;
    public float destroyDistance = 20f;
    public bool setParentKinematic = true;
    public GameObject messageTarget;

    public AudioClip stickSound;
    public AudioClip unstickSound;
    public AudioClip nudgeSound;
    public AudioClip crunchSound;

    public GameObject block;
    public ParticleSystem poof;
    SpringJoint2D spring;
    GameObject sticky;
    AudioSource aud;
    Rigidbody2D body;
    float lastNudge;
    /// <summary>
    /// Local position recorded in Start, the point destroyDistance is measured from.
    /// </summary>
    Vector2 originalposition;
    // Use this for initialization
    void Start()
    {
        spring = GetComponent<SpringJoint2D>();
        aud = GetComponent<AudioSource>();
        aud.spatialBlend = 0;
        body = GetComponent<Rigidbody2D>();
        originalposition = transform.localPosition;
    }

    // Update is called once per frame
    protected void Update()
    {

        // sticky is never cleared, so after unsticking only spring.enabled keeps these checks from
        // running.
        if (sticky)
        {
            if (spring.enabled)
            {
                Vector2 vec = new Vector2(transform.position.x - sticky.transform.position.x,
                transform.position.y - sticky.transform.position.y);
                // For example, shroom at (0, 0) and goo at (0.6, 0.8) gives a distance of 1.0,
                // which meets the default breakDistance of 1 and unsticks.
                if (vec.magnitude >= breakDistance)
                {
                    Unstick();
                    block.GetComponent<Rigidbody2D>().isKinematic = true;
                }

                // Measured in local coordinates; a move of (12, 16) from the start is 20 units,
                // which meets the default destroyDistance.
                Vector2 v = new Vector2(transform.localPosition.x - originalposition.x,
              transform.localPosition.y - originalposition.y);
                if (v.magnitude >= destroyDistance)
                {
                    // Both the shroom and its block end up inactive.
                    KillMe();
                    block.SetActive(false);
                }
            }
        }
    }

    protected void Unstick()
    {
        spring.enabled = false;
        PlaySound(unstickSound);
    }

    protected virtual void Stick(Collider2D other)
    {
        sticky = other.gameObject;
        spring.enabled = true;
        spring.connectedBody = other.GetComponent<Rigidbody2D>();
        PlaySound(stickSound);
        block.GetComponent<Rigidbody2D>().isKinematic = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {

        if (other.tag == "Goo")
        {

            if (other.gameObject.name == "StickyGoo")
            {
                Stick(other);
            }
            else if (Time.time - lastNudge > 1f)
            {
                other.SendMessage("PlaySound", "Disgust", SendMessageOptions.DontRequireReceiver);
                other.gameObject.SendMessage("PlayAnimation", "spider", SendMessageOptions.DontRequireReceiver);
                // The vector points from the goo to the shroom, so the force pushes the shroom
                // away from the goo.
                Vector2 vec = new Vector2(transform.position.x - other.transform.position.x,
                transform.position.y - other.transform.position.y);
                if (body)
                {
                    // The Rigidbody2D is optional; without one there is no push, but the sound and
                    // the messages still happen.
                    body.AddForce(vec.normalized * 500f);
                }
                if (nudgeSound)
                {
                    aud.PlayOneShot(nudgeSound);
                }
                lastNudge = Time.time;
            }
        }
    }

    protected void PlaySound(AudioClip cliptoplay)
    {
        if (!aud) return;
        if (!cliptoplay) return;
        aud.clip = cliptoplay;
        aud.Play();

    }

    void KillMe()
    {
        PlaySound(crunchSound);
        // Moves poof to the shroom's local coordinates before the shroom is switched off.
        poof.transform.localPosition = transform.localPosition;
        poof.Play();
        gameObject.SetActive(false);
    }
}
