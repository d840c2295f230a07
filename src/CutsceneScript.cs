/*
 * Plays a cutscene as an ordered list of animation clips and moves to the next clip each time
 * AnimationEnd is called. AnimationEndOnClick, AnimationEndOnClickDelay and FadeInSprites make
 * that advance wait for a tap or a sprite fade. Taps on the object raise clickCount, which speeds
 * up the current clip and raises the audio pitch. The wait coroutines compare against that count
 * to detect a new tap. ArrowPressed and GoToLevelSelect leave the cutscene by fading into another
 * scene.
 */
using UnityEngine;
using System.Collections;

public class CutsceneScript : MonoBehaviour {

    private AudioSource aud;
    private Animation anim;

    public AnimationClip[] clipsInOrder;
    /// <summary>
    /// Index into clipsInOrder of the playing clip; it starts at 0, so Start plays the first clip.
    /// </summary>
    private int animationIndex;
    private int clickCount;
    /// <summary>
    /// Handle to the latest wait coroutine, kept so AnimationEnd can stop it when the advance comes
    /// from somewhere else.
    /// </summary>
    private Coroutine waitForClick;

    public AudioClip arrowSound;
    private AudioSource cameraAud;
    public SpriteRenderer arrowSprite;
    public Color pressedColor;

	// Use this for initialization
	void Start () {
        //Disable
        GameObject.FindWithTag("MainCamera").transform.Find("SideMenu").gameObject.SetActive(false);

        aud = GetComponent<AudioSource>();
        anim = GetComponent<Animation>();
        cameraAud = GameObject.Find("OptionsSFX").GetComponent<AudioSource>();

        //start first animation on scene load
        anim.clip = clipsInOrder[animationIndex];
        anim.Play();

	}

    public void PlaySound(AudioClip sound)
    {
        aud.PlayOneShot(sound);
    }

    public void AnimationEndOnClick()
    {
        waitForClick = StartCoroutine(WaitForClick());
    }

    public void AnimationEndOnClickDelay(float seconds)
    {
        waitForClick = StartCoroutine(WaitForClick(seconds));
    }

    //waits for anywhere on the screen to be clicked/tapped to call AnimationEnd
    IEnumerator WaitForClick()
    {
        // The snapshot means only taps made after the wait begins end it; earlier taps in the clip
        // don't count.
        int clicks = clickCount;
        while (true)
        {
            if (clickCount > clicks) break;
            yield return new WaitForEndOfFrame();
        }

        AnimationEnd();
    }

    IEnumerator WaitForClick(float secs)
    {
        yield return new WaitForSeconds(secs);
        Debug.Log("click to end now accepted");
        // The snapshot is taken after the delay, so taps made during the delay are ignored.
        int clicks = clickCount;
        while (true)
        {
            if (clickCount > clicks) break;
            yield return new WaitForEndOfFrame();
        }
        AnimationEnd();
    }

    public void AnimationEnd()
    {
        // Stopping the pending wait keeps a later tap from advancing a second time.
        if (waitForClick != null) StopCoroutine(waitForClick);
        // On the last clip the method returns before any reset, so the final clip keeps playing
        // and further calls do nothing.
        if (animationIndex < clipsInOrder.Length - 1)
        {
            animationIndex += 1;
        }
        else
        {
            return;
        }

        // Clears the tap count and pitch that OnMouseDown raised, so the next clip's taps start
        // again from 1.
        clickCount = 0;
        aud.pitch = 1;

        anim.clip = clipsInOrder[animationIndex];
        anim.Play();

    }

    public void FadeInSprites(GameObject[] spriteObjects)
    {
        StartCoroutine("SpriteFadeUtil", spriteObjects);
    }

    IEnumerator SpriteFadeUtil(GameObject[] spriteObjects)
    {
        SpriteRenderer[] rends = new SpriteRenderer[spriteObjects.Length];
        // Only alpha changes, from 0 to 1, so the sprites fade in as black.
        Color col1 = new Color(0,0,0,0);
        Color col2 = new Color(0,0,0,1);
        float K = 0;
        for (int i = 0; i < spriteObjects.Length; i++)
        {
            rends[i] = spriteObjects[i].GetComponent<SpriteRenderer>();
            spriteObjects[i].SetActive(true);
        }

        while (K < 1)
        {
            for (int j = 0; j < rends.Length; j++)
            {
                rends[j].color = Color.Lerp(col1,col2, K);
            }
            // About 100 steps of 0.01 alpha, each followed by a 0.01 s wait, so the fade takes at
            // least about one second.
            K += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        // Once the fade completes, the cutscene moves to the next clip.
        AnimationEnd();
    }


    void OnMouseDown()
    {
        clickCount++;
        // Each tap adds half the base speed: 1 tap gives 1.5x, 2 taps give 2x, and the pitch
        // follows the same factor.
        anim[anim.clip.name].speed = 1+clickCount*0.5f;
        aud.pitch = 1 + clickCount * 0.5f;
    }

    public void SmallArrowPressed()
    {
        PlaySound(arrowSound);
        AnimationEnd();
    }

    void ArrowPressed()
    {
        arrowSprite.color = pressedColor;
        cameraAud.PlayOneShot(arrowSound);
        // From the gallery the arrow returns to the menu; otherwise forest_00 and castle_00 lead
        // to their first level, which is stored as last loaded with level number 1, and any other
        // scene loads nothing.
        if (LoadedFromGallery.loadedFromGallery)
        {
            AutoFade.LoadLevel("ui_menu", 0.5f, 0.5f, Color.black);
        }
        else
        {
            if (Application.loadedLevelName == "forest_00")
            {
                DataStorage.SetLastLoadedLevel("forest_01");
                LevelManagerScript.currentLevelNumber = 1;
                AutoFade.LoadLevel("forest_01", 0.5f, 0.5f, Color.black);
            }
            if (Application.loadedLevelName == "castle_00")
            {
                DataStorage.SetLastLoadedLevel("castle_01");
                LevelManagerScript.currentLevelNumber = 1;
                AutoFade.LoadLevel("castle_01", 0.5f, 0.5f, Color.black);
            }
        }
    }

    void GoToLevelSelect()
    {
        AutoFade.LoadLevel("ui_menu", 0.5f, 0.5f, Color.black);
        // Records castle as the current world and castle_21 as the last loaded level while fading
        // to the menu.
        LevelManagerScript.currentWorldName = "castle";
        DataStorage.SetLastLoadedLevel("castle_21");
        cameraAud.PlayOneShot(arrowSound);
    }

    public void SetAnimationSpeed(float speed)
    {
        anim[anim.clip.name].speed = speed;
    }
}
