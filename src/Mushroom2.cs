/*
 * Drives a grabbing mushroom whose head moves out and is pulled back along a tail slider joint.
 * StartGrab turns off the slider motor and enables the head's movement script, and MeasureDistance
 * polls until the head is near fruityEnd. On contact it hinges the head, plays the grab sound and
 * calls Withdraw, which runs the motor while Update checks MeasureLimit until the slider reaches
 * its upper limit. Stick and Unstick come from a sticky tether, and StopGrab releases the mushroom
 * once, then Poof and KillMe hide it and switch it off.
 */
using System.Collections;
using UnityEngine;

public class Mushroom2 : MonoBehaviour
{
    public GameObject grabberHeadpiece;
    public GameObject grabberTailpiece;
    public GameObject grabEnd;
    public GameObject fruityEnd;
    public SpriteRenderer mushroomSprite;
    public SpriteRenderer mushroomShadow;
    SliderJoint2D tailSlider;
    HingeJoint2D headHinge;
    SimpleMoveToScript headMovetoScript;

    /// <summary>
    /// True while the head is hinged; Unstick uses it to choose between Withdraw and a new
    /// StartGrab.
    /// </summary>
    private bool isConnected = true;
    /// <summary>
    /// Set by Withdraw and cleared by MeasureLimit, so the limit is only polled while the tail is
    /// being pulled back.
    /// </summary>
    bool measureTailPosition;
    bool stickyConnected;
    bool mushroomIsReleased;

    public bool Released
    {
        get { return mushroomIsReleased; }
    }

    public AudioClip grabSound;
    public AudioClip ungrabSound;
    AudioSource aud;

    public ParticleSystem detachEffect;
    public ParticleSystem poofEffect;

    // Use this for initialization
    void Start()
    {
        tailSlider = grabberTailpiece.GetComponent<SliderJoint2D>();
        headHinge = grabberHeadpiece.GetComponent<HingeJoint2D>();
        headMovetoScript = grabberHeadpiece.GetComponent<SimpleMoveToScript>();
        aud = GetComponent<AudioSource>();
        // A spatialBlend of 0 plays the clips as 2D sound, at the same volume wherever the
        // mushroom is.
        aud.spatialBlend = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (measureTailPosition)
        {
            MeasureLimit();
        }
    }

    public void StopGrab()
    {
        // The guard lets the release run once; later calls do nothing.
        if (mushroomIsReleased == false)
        {
            mushroomIsReleased = true;
            detachEffect.Play();
            isConnected = false;
            headHinge.enabled = false;
            tailSlider.useMotor = true;
            grabEnd.SetActive(false);
            // Sprites vanish 0.5 s after release, and KillMe runs 1 s after that, so the object is
            // inactive about 1.5 s after StopGrab.
            Invoke("Poof", 0.5f);
        }
    }

    public void Stick()
    {
        stickyConnected = true;
        // Leaves the tail non-kinematic so physics can move it while something holds it.
        grabberTailpiece.GetComponent<Rigidbody2D>().isKinematic = false;

    }

    public void Unstick()
    {
        stickyConnected = false;
        
        if (isConnected)
        {
            Withdraw();
        }
        else
        {
            StartGrab();
        }
    }

    public void StartGrab()
    {

        tailSlider.useMotor = false;
        headMovetoScript.enabled = true;
        // Each call starts another polling coroutine; none is stopped in this class.
        StartCoroutine("MeasureDistance");

    }

    IEnumerator MeasureDistance()
    {
        // The released flag is read only once, when the coroutine begins.
        if (mushroomIsReleased == false)
        {
            Vector2 vec = Vector2.zero;
            while (true)
            {
                vec.Set(grabberHeadpiece.transform.position.x - fruityEnd.transform.position.x,
                    grabberHeadpiece.transform.position.y - fruityEnd.transform.position.y);
                // Polled every 0.1 s; for example, head at (3, 0.5) and fruityEnd at (2.5, 0)
                // gives (0.5, 0.5), length about 0.71, which is under 1 and counts as a grab.
                if (vec.magnitude < 1f)
                {
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }

            headHinge.enabled = true;
            isConnected = true;
            PlaySound(grabSound);
            Withdraw();
        }
    }



    void Withdraw()
    {
        headMovetoScript.enabled = false;
        tailSlider.useMotor = true;
        measureTailPosition = true;
    }

    void MeasureLimit()
    {
        if (tailSlider.limitState == JointLimitState2D.UpperLimit)
        {
            // While a sticky tether holds it, the tail stays non-kinematic so it can still be
            // pulled.
            if (!stickyConnected)
            {
                grabberTailpiece.GetComponent<Rigidbody2D>().isKinematic = true;
            }
            measureTailPosition = false;
            tailSlider.useMotor = false;
            grabEnd.SetActive(true);
        }
    }

    void PlaySound(AudioClip cliptoplay)
    {
        // A missing AudioSource or clip makes this return without playing anything.
        if (!aud) return;
        if (!cliptoplay) return;
        aud.clip = cliptoplay;
        aud.Play();

    }

    void Poof()
    {
        mushroomShadow.enabled = false;
        mushroomSprite.enabled = false;
        poofEffect.Play();
        Invoke("KillMe", 1f);
    }

    void KillMe()
    {
        gameObject.SetActive(false);
    }

}
