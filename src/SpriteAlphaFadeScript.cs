/*
 * Fades the attached sprite toward transparent through a coroutine; the parameterless FadeOut uses
 * 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class SpriteAlphaFadeScript : MonoBehaviour
{
    private SpriteRenderer rend;

    private void Start()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    public void FadeOut(float fadeTime)
    {
        StartCoroutine("FadeOutUtil", fadeTime);
    }

    public void FadeOut()
    {
        StartCoroutine("FadeOutUtil", 1.5f);
    }

    private IEnumerator FadeOutUtil(float fadeTime)
    {
        Color startColor = rend.color;

        // Each step lowers alpha by 0.01 and waits fadeTime/100 seconds, so an opaque sprite takes
        // about 100 steps, roughly fadeTime, and one starting at alpha 0.5 takes about half that.
        while (startColor.a > 0.001f)
        {
            startColor = new Color(startColor.r, startColor.g, startColor.b, startColor.a - 0.01f);
            rend.color = startColor;
            yield return new WaitForSeconds(fadeTime / 100);
        }
    }
}
