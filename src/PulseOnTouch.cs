/*
 * Runs one scale pulse at a time: 10 steps growing by 1% each, then 10 steps shrinking by 1% each,
 * after which the original scale is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Magifies object on touch.
/// </summary>
public class PulseOnTouch : MonoBehaviour{

    private bool pulseStarted = false;
    private float scaler = 0.01f;
    private int stepsBetweenScales = 20;
    private float pulseTime = 0.1F;

    public void StartPulse()
    {
        if(!pulseStarted)
        {
            pulseStarted = true;
            StartCoroutine("Pulse");
        }
    }

    IEnumerator Pulse()
    {
        Vector3 originalScale = transform.localScale;
        Vector3 animationScale = transform.localScale;

        int halfOfSteps = stepsBetweenScales / 2;

        for (int i = 0; i < stepsBetweenScales; i++)
        {
            // The steps compound, so the peak is about 1.105 times the start and the end about
            // 0.999, which is why the original scale is restored.
            if (i < halfOfSteps)
                animationScale = animationScale + animationScale * scaler;
            else
                animationScale = animationScale - animationScale * scaler;
            transform.localScale = animationScale;
            // 0.1 s over 20 steps is 0.005 s per step, so the pulse lasts at least 20 frames.
            yield return new WaitForSeconds(pulseTime / stepsBetweenScales);
        }
        transform.localScale = originalScale;
        pulseStarted = false;
    }
}
