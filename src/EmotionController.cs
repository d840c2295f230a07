/*
 * Drives a character's face by switching which eye GameObject is active and by playing Animation
 * clips registered in Awake. PlayAnimation takes a string key: some keys swap eye objects
 * directly, and others start coroutines for the selection blink or the repeating goal jump. Update
 * runs random blinking and, while GooScript reports idle, the bored idle animation. ReactToWeb
 * sets horrorOverride through HorrorCheck, which blocks PlayAnimation and Update's effects until
 * the web is gone, inactive or far away, then restores happy eyes through the selection sequence.
 */
using System.Collections;
using UnityEngine;

public class EmotionController : MonoBehaviour
{

    public AnimationClip			idleAnimation;
    public AnimationClip			idleEyes;
    public AnimationClip            selection;
    public AnimationClip			spider;
    public AnimationClip			happyJump;

    public GameObject               defaultEyes;
    public GameObject               happyEyes;
    public GameObject               blinkEyes;
    public GameObject               spiderEyes;
    public GameObject               boredEyes;
    public GameObject               fireEyes;

    private GooScript               gooScript;

    private GameObject              currentlyActive;

    public bool                     animate = true;

    private Animation               animation;

    /// <summary>
    /// Time of the last PlayAnimation call or idle trigger; IdleAnimation waits until more than 3
    /// seconds have passed since it.
    /// </summary>
    private float					lastEvent;
    /// <summary>
    /// Bounds in seconds for the random delay between goal jumps.
    /// </summary>
    public	float					goalJumpMinFrequency;
    public	float					goalJumpMaxFrequency;

    /// <summary>
    /// While true, PlayAnimation returns early and Update skips blinking and idle effects; only
    /// HorrorCheck sets and clears it.
    /// </summary>
    private bool					horrorOverride = false;

    void Awake()
    {
        // set beginning reference point
        lastEvent = Time.time;
        
        // initialize animation
        animation = GetComponent<Animation>();

        // The names given here are the keys GoalJump and IdleAnimation use to address these clips.
        if ( animation )
        {
            // add idle clip
            animation.AddClip ( idleAnimation, "idle" );
            // add idle eyes clip
            animation.AddClip ( idleEyes, "idle_eyes" );
            // add activated clip
            animation.AddClip ( selection, "selection" );
            // add spider animation
            animation.AddClip( spider, "spider" );
            // goal jumping animation
            animation.AddClip( happyJump, "happy_jump" );
        }

        // give us default eyes
        currentlyActive = defaultEyes;

        // Update reads isIdle from this component every unpaused frame.
        gooScript = GetComponent<GooScript>();
    }

    public void StopAnimation()
    {
       // Only changes the wrap mode; no clip is stopped here.
       animation.wrapMode = WrapMode.Once; 
    }

    public void PlayAnimation( string name )
    {
        // unless a script has overridden the emotions
        if ( horrorOverride )
        {
            return;
        }

        // reset timing since last animation
        lastEvent = Time.time;

        // Spider eyes become the current face, so a later Blink restores spider eyes rather than
        // the previous face.
        if ( name == "spider" )
        {
            DisableAll();

            currentlyActive.SetActive( false );

            currentlyActive = spiderEyes;

            spiderEyes.SetActive ( true );

            // onUnitSphere is a 3D unit vector reduced to Vector2 by dropping z, so the push is at
            // most 600 and weaker when z is large.
            if ( gameObject.name == "SturdyGoo" )
            {
                gameObject.GetComponent<Rigidbody2D>().AddForce ( Random.onUnitSphere * 600f );
            }
        }
        else if ( name == "selection" )
        {
            StartCoroutine ( Selection() );
        }
        else if ( name == "happy_jump" )
        {
            // Started by name so StopGoalJump can stop it with StopCoroutine("GoalJump").
            StartCoroutine ( "GoalJump" );
        }
        else if ( name == "fire" )
        {
            // Without fireEyes assigned, a "fire" request changes nothing.
            if ( fireEyes )
            {
                DisableAll();

                currentlyActive.SetActive( false );

                currentlyActive = fireEyes;

                fireEyes.SetActive ( true );
            }
        }
        else if ( name == "steam" && gameObject.name == "StickyGoo" )
        {
                DisableAll();

                currentlyActive.SetActive( false );

                currentlyActive = blinkEyes;

                blinkEyes.SetActive ( true );
        }
    }   

    public void StopGoalJump()
    {
        StopCoroutine ( "GoalJump" );
    }

    IEnumerator GoalJump()
    {
        // Repeats until stopped by name; with min 1 and max 3, the jump clip blends in every 1 to
        // 3 seconds.
        while ( true )
        {
            animation.Blend ( "happy_jump" );
            
            yield return new WaitForSeconds ( Random.Range ( goalJumpMinFrequency, goalJumpMaxFrequency ) );
        }
    }

    void BlinkEyes()
    {
        // Runs each unpaused frame, so a 0.2% chance per frame averages about one blink per 500
        // frames, roughly 8 seconds at 60 frames per second.
        if ( Random.value > 0.998f && blinkEyes )
        {
            StartCoroutine ( Blink() );
        }
    }

    /// <summary>
    /// Hides every eye object so callers can activate exactly one; fireEyes is skipped when
    /// unassigned.
    /// </summary>
    void DisableAll()
    {
        defaultEyes.SetActive( false );
        happyEyes.SetActive( false );
        blinkEyes.SetActive( false );
        spiderEyes.SetActive( false );
        boredEyes.SetActive( false );

        if ( fireEyes )
        {
            fireEyes.SetActive ( false );
        }

    }

    /// <summary>
    /// Shows blink eyes for 0.1 seconds, then leaves happy eyes as the current face.
    /// </summary>
    IEnumerator Selection()
    {
        DisableAll();

        blinkEyes.SetActive( true );

        currentlyActive = blinkEyes;

        yield return new WaitForSeconds(0.1f);

        blinkEyes.SetActive( false );

        happyEyes.SetActive( true );

        currentlyActive = happyEyes;
    }

    /// <summary>
    /// Unlike Selection, this leaves currentlyActive unchanged and reactivates it after 0.1
    /// seconds.
    /// </summary>
    IEnumerator Blink()
    {
       DisableAll();

       blinkEyes.SetActive( true );

       yield return new WaitForSeconds(0.1f);

       blinkEyes.SetActive( false );

       currentlyActive.SetActive( true );
    }

    IEnumerator Happy()
    {
       DisableAll();

       currentlyActive = happyEyes;

       happyEyes.SetActive( true );

        yield return new WaitForSeconds(1f);
    }

    /*
     *      IDLE ANIMATION
     */

    void IdleAnimation()
    {
        // Fires only when no clip is playing; resetting lastEvent below spaces triggers at least 3
        // seconds apart.
        if ( ( animate && ( !animation.isPlaying ) && Time.time - lastEvent > 3.0f  ) )
        {
           DisableAll();

           currentlyActive = boredEyes;

           boredEyes.SetActive( true );

           lastEvent = Time.time;
     
           // The eyes clip and then the body clip are queued after any clip already playing.
           animation.PlayQueued ( "idle_eyes" );

           animation.PlayQueued ( "idle" );
           
        }
    }

    void ReactToWeb( Transform web )
    {
        PlayAnimation("spider");
        
        // Stopping by name first means a new web restarts the check instead of running two checks
        // at once.
        StopCoroutine( "HorrorCheck" );

        StartCoroutine ( "HorrorCheck", web );
    }

    IEnumerator HorrorCheck( Transform web )
    {

        // Set before the first yield, so it already holds when StartCoroutine returns.
        horrorOverride = true;

        Vector2 ourPosition = new Vector2();
        Vector2 horrorPosition = new Vector2();
        Vector2 delta = new Vector2();

        GameObject webObject = web.transform.parent.gameObject;

        yield return new WaitForSeconds( 1f );

        // Unity's null comparison ends the loop once the web transform is destroyed.
        while ( web != null )
        {
            ourPosition.Set( transform.position.x, transform.position.y );
            
            horrorPosition.Set( web.position.x, web.position.y );

            delta = ourPosition - horrorPosition;

            // Measured in x and y only; leaving by more than 2 units or the web's parent being
            // deactivated ends the override.
            if ( delta.magnitude > 2.0f || !webObject.activeSelf || webObject == null )
            {
                break;
            }

            yield return new WaitForSeconds( 1f );

        }

        // Cleared first, otherwise the PlayAnimation call below would return without effect.
        horrorOverride = false;
        PlayAnimation("selection");

    }

    void Update()
    {
        // A timeScale near zero halts blinking and idle effects.
        if ( animate && ( Time.timeScale > 0.001f ) && !horrorOverride )
        {
            if ( gooScript.isIdle )
            {
                IdleAnimation();
            }

            BlinkEyes();
        }

    }
}
