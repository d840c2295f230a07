/*
 * Gallery exit button that fades itself in and out through Animator triggers. A tap zooms out the
 * image registered through SetZoomedItem, or destroys the gallery when none is registered.
 * SetButtonVisible fades the button in and restarts a countdown that fades it out after timeToFade
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExitButtonController : MonoBehaviour
{

    public GameObject gallery;
    private Animator fadeAnimator;

    private ImageButtonController zoomedItem;

    private LevelLoaderUI lvlLoader;

    private float timeToFade = 3f;

    // Start is called before the first frame update
    void Start()
    {
        fadeAnimator = GetComponent<Animator>();
        lvlLoader = GetComponent<LevelLoaderUI>();
    }

    public void OnButtonTap()
    {
        // Stopping by name only cancels coroutines that were started by name, and every start of
        // FadeCountdown is by name.
        StopCoroutine("FadeCountdown");

        if(zoomedItem != null) {
            zoomedItem.ImageZoomOut();
            zoomedItem = null;
        } else {
            Destroy(gallery);
        }
    }

    IEnumerator FadeCountdown()
    {
        yield return new WaitForSeconds(timeToFade);
        fadeAnimator.ResetTrigger("fadeIn");
        fadeAnimator.SetTrigger("fadeOut");
    }

    public void SetButtonVisible()
    {
        StopCoroutine("FadeCountdown");
        fadeAnimator.SetTrigger("fadeIn");
        StartCoroutine("FadeCountdown");
        
    }

    public void SetZoomedItem(ImageButtonController item)
    {
        zoomedItem = item;
    }
}
