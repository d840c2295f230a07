/*
 * Makes a goo react to game events. Start caches the goo's child parts and components, and the
 * other methods stun it, push it, hold it still in funnels, pipes and wall breaks, make it fall,
 * and play its sounds and particles. Several handlers change the shared Rigidbody2D's drag,
 * constraints or kinematic flag for a timed coroutine and then set it back. Grabs go through the
 * child handle's TouchHandleScript: pushes first drop the current grab so the handle's pull does
 * not work against them, and a stun refuses new grabs until its timer ends.
 */
using UnityEngine;
using System.Collections;

public class GooReactionScript : MonoBehaviour {

    GameObject audioObject;
    GooAudioScript audioScript;

    bool isStunned;

    GameObject stunEffects;
    GameObject regularEyes;
    GameObject stunEyes;
    GameObject touchHandle;

    ParticleEmissionScript stunParticleScript;
    TouchHandleScript touchScript;
    EmotionController emotionScript;

    public AudioClip stundSound;
    public AudioClip[] hopSounds;
    public AudioClip[] levelClearSounds;

    /// <summary>
    /// Drag read in Start, so SetOriginalDrag can undo SetDrag or the fall's drag of 15.
    /// </summary>
    float originalDrag;

    public float nudgeForce;

    /// <summary>
    /// Target for the eye scale lerp. It differs from one only between entering and leaving a pipe,
    /// which is what GooeyExitPipe checks.
    /// </summary>
    Vector3 eyeTargetScale = Vector3.one;     

    Rigidbody2D body;

    AudioSource aud;

    Animation anima;

    ParticleSystem jumpPoofPsys;

	// Use this for initialization
	void Start () {

        originalDrag = GetComponent<Rigidbody2D>().drag;

        // Start expects children named Eyes (holding RegularEyes and StunEyes), StunEffects,
        // Handle, AudioModule, CFX_StunPoof and JumpPoof; if one is missing, its Find chain
        // throws.
        regularEyes = transform.Find("Eyes").Find("RegularEyes").gameObject;
        stunEyes = transform.Find("Eyes").Find("StunEyes").gameObject;
        stunEffects = transform.Find("StunEffects").gameObject;
        touchHandle = transform.Find("Handle").gameObject;

        touchScript = touchHandle.GetComponent<TouchHandleScript>();

        audioObject = transform.Find("AudioModule").gameObject;
        audioScript = audioObject.GetComponent<GooAudioScript>();

        emotionScript = GetComponent<EmotionController>();

        stunParticleScript = transform.Find("CFX_StunPoof").GetComponent<ParticleEmissionScript>();

        body = GetComponent<Rigidbody2D>();

        aud = GetComponent<AudioSource>();

        anima = GetComponent<Animation>();

        jumpPoofPsys = transform.Find("JumpPoof").GetComponent<ParticleSystem>();

        if (Application.loadedLevelName.Contains("Dark"))
        {
            transform.Find("Spotlight").gameObject.SetActive(true);
        }

	}

    public void PlaySound(string tag)
    {
        if (audioScript)
        {
            audioScript.PlaySound(tag);
        }
        else
        {
            Debug.LogError(gameObject.name + " doesn't have an AudioModule child object.");
        }
    }

    public void DisableSound()
    {
        audioObject.SetActive(false);
    }

    public void EnableSound()
    {
        audioObject.SetActive(true);
    }

    /// <summary>
    /// The guard blocks a second stun while one runs. isStunned is set inside StunTimer before its
    /// first yield, so it is already true when StartCoroutine returns.
    /// </summary>
    void Stun(Vector2 direction)
    {
        if (isStunned)
        {
            return;
        }

        if (stunEffects && regularEyes)
        { 
            // Pushes against the given direction with a fixed strength: a direction of (3,4)
            // normalizes to (0.6,0.8) and gives a force of (-300,-400).
            body.AddForce(direction.normalized * -500.0f);

            stunParticleScript.Emit(50);

            touchScript.AbandonTouch();

            if (aud)
            {
                aud.clip = stundSound;
                aud.Play();
            }

            audioScript.PlaySound("Stun");

            StartCoroutine("StunTimer");
        }
        else
        {
            Debug.LogError("Couldn't stun, eyes or stuneffect not assigned.");
        }
    }

    IEnumerator StunTimer()
    {
        if (stunEffects && regularEyes)
        {
            isStunned = true;
            stunEffects.SetActive(true);
            stunEyes.SetActive(true);
            regularEyes.SetActive(false);

            // Swaps to the stunned eyes and refuses new grabs for two seconds, then swaps back and
            // accepts grabs again.
            touchScript.RejectTouch();

            yield return new WaitForSeconds(2);

            isStunned = false;

            stunEffects.SetActive(false);
            stunEyes.SetActive(false);
            regularEyes.SetActive(true);

            touchScript.AcceptTouch();
        }
    }

    void SetDrag(float newDrag)
    {
        body.drag = newDrag;
    }

    void SetOriginalDrag()
    {
        body.drag = originalDrag;
    }

    public void DisableTouch()
    {
        if (touchScript)
        {
            touchScript.AbandonTouch();
            touchScript.RejectTouch();
        }
    }

    public void EnableTouch()
    {
        touchScript.AcceptTouch();
    }

    public void LoseTouch()
    {
        touchScript.AbandonTouch();
    }

    /// <summary>
    /// Grabs are dropped and refused without being re-enabled, because DisableTimer deactivates the
    /// object a second later.
    /// </summary>
    void Fall()
    {
        DisableTouch();

        anima.Stop();
        anima.Play("fallAnimation");
        anima.wrapMode = WrapMode.Once;
        // Drag of 15 slows the body sharply while the fall animation plays; nothing here restores
        // it.
        body.drag = 15f;

        StartCoroutine("DisableTimer", 1.0f);

        PlaySound("Stun");

        audioScript.FadeInSeconds(0.7f);
    }

    IEnumerator DisableTimer (float waitTime) {
        
        yield return new WaitForSeconds(waitTime);

        // Deactivating the object also ends every coroutine running on it.
        gameObject.SetActive(false);

    }

    public void Poof()
    {
        jumpPoofPsys.Emit(8);
    }

    /// <summary>
    /// Scaled by nudgeForce, unlike NudgeRaw, which applies the vector as given; both drop the grab
    /// first.
    /// </summary>
    void Nudge(Vector3 nudgeDirection)
    {
        LoseTouch();

        body.AddForce(nudgeDirection * nudgeForce);
    }

    // Sent by TrapdoorScript when the goo drops into it.
    void Halt()
    {
        body.velocity = Vector2.zero;
    }

    void NudgeRaw(Vector2 nudgeDirection)
    {
        LoseTouch();

        body.AddForce(nudgeDirection);
    }

    void GooeyEnterFunnel(float waitTime)
    {
        StartCoroutine("EnterFunnelUtil", waitTime);
    }

    IEnumerator EnterFunnelUtil(float waitTime)
    {
        // Freezing position and rotation holds the goo still for waitTime. Afterwards only
        // rotation stays frozen, whatever constraints were set before.
        body.constraints = RigidbodyConstraints2D.FreezeAll; // start freezing
        yield return new WaitForSeconds(waitTime);
        body.constraints = RigidbodyConstraints2D.FreezeRotation; // end freezing
        PlaySound("Narrow");
    }

    void GooeyEnterPipe(float waitTime)
    {
        StartCoroutine("EnterPipeUtil", waitTime);
    }

    IEnumerator EnterPipeUtil(float waitTime)
    {
        body.constraints = RigidbodyConstraints2D.FreezeAll; // start freezing
        yield return new WaitForSeconds(waitTime);
        body.constraints = RigidbodyConstraints2D.FreezeRotation; // end freezing
        // Narrows the eyes to 60% width while the goo is in the pipe; ExitPipeUtil sets the target
        // back to one.
        eyeTargetScale = new Vector3(0.6f, 1f, 1f);
		PlaySound("Narrow");

        StartCoroutine("EyeLerp");
    }

    /// <summary>
    /// Runs only after a pipe entry has changed the eye target, so leaving without entering does
    /// nothing.
    /// </summary>
    void GooeyExitPipe(float waitTime)
    {
        if (eyeTargetScale != Vector3.one)
        {
            StartCoroutine("ExitPipeUtil", waitTime);
        }
    }

    IEnumerator ExitPipeUtil(float waitTime)
    {
        body.constraints = RigidbodyConstraints2D.FreezeAll; // start freezing
        yield return new WaitForSeconds(waitTime);
        body.constraints = RigidbodyConstraints2D.FreezeRotation; // end freezing
        eyeTargetScale = Vector3.one;
        PlaySound("Narrow");

        StartCoroutine("EyeLerp");
    }

    /// <summary>
    /// Each fixed step moves the eye scale 5% of the remaining gap toward eyeTargetScale, for about
    /// one second of fixed time. With a fixedDeltaTime of 0.02 that is 50 steps, which leaves about
    /// 0.95^50, roughly 8%, of the gap.
    /// </summary>
    IEnumerator EyeLerp()
    {
        float i = 0f;
        while (i < 1f)
        {
            regularEyes.transform.localScale = Vector3.Lerp(regularEyes.transform.localScale, eyeTargetScale, 0.05f);
            yield return new WaitForFixedUpdate();
            i += Time.fixedDeltaTime;
        }
    }

    public void PlayHopSound()
    {
        if (aud && hopSounds.Length > 0)
        {
            aud.PlayOneShot(hopSounds[Random.Range(0, hopSounds.Length)], 0.5f);
        }
        audioScript.PlaySound("GoalWait");
    }
    
    public void GoalCelebration()
    {
        if (levelClearSounds.Length > 0)
        {
            aud.clip = levelClearSounds[Random.Range(0, levelClearSounds.Length)];
            aud.Play();
        }
    }

    void SturdyWallBreak(float waitTime)
    {
        StartCoroutine("WallBreakUtil", waitTime);
    }

    IEnumerator WallBreakUtil(float waitTime)
    {
        LoseTouch();
        // The velocity is saved while the body is kinematic and handed back four times larger, so
        // (1, 0.5) resumes as (4, 2).
        Vector2 velocity = body.velocity;
        body.isKinematic = true;
        yield return new WaitForSeconds(waitTime);
        body.isKinematic = false;
        body.velocity = velocity * 4f;
        PlaySound("WallDestroyed");
    }

    public void FireOut() {
        if ( gameObject.name == "StickyGoo" ) {
            gameObject.GetComponentInChildren<FlameStickyScript>().LightOff();
        }
    }

    public void Jump()
    {
        gameObject.SendMessage("PlaySound", "WallDestroyed");

        // Stopping a running size pulse first lets a new jump restart it from the normal size.
        StopCoroutine("JumpSizeLerp");

        StartCoroutine("JumpSizeLerp");

        ParticleSystem jumpPS = transform.Find("JumpEffect").GetComponent<ParticleSystem>();

        if (jumpPS != null)
        {
            jumpPS.Play();
        }
    }

    /// <summary>
    /// Scales the goo from 1 to 1.5 in x and y over 0.2 seconds and back over another 0.2. At 60
    /// frames per second, t grows by about 0.083 a frame, so each half takes roughly 12 frames.
    /// </summary>
    IEnumerator JumpSizeLerp()
    {
        float t = 0;
        float duration = 0.2f;

        Vector3 startSize = Vector3.one;
        Vector3 endSize = new Vector3(1.5f, 1.5f, 1f);

        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(startSize, endSize, t);
            t += Time.deltaTime / duration;
            yield return new WaitForEndOfFrame();
        }

        t = 0;

        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(endSize, startSize, t);
            t += Time.deltaTime / duration;
            yield return new WaitForEndOfFrame();
        }
    }
}
