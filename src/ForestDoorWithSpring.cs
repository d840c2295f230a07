/*
 * Opens and closes a forest door like its base, but also switches its SpringStuff triggers so they
 * push BouncyGoo only while the door is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForestDoorWithSpring : ForestDoorScript2
{
    public SpringStuff[] springColliders;
    protected override void Open()
    {
        // The opening sound plays only on the transition out of the closed state, not on repeated
        // Open calls.
        if (isClosed)
        {
            PlayOpeningSound();
            isClosed = false;
        }
        // The bush fades the opposite way when openAtStart is set, and Close mirrors this.
        if (openAtStart)
        {
            BushFadeOut();
        }
        else
        {
            BushFadeIn();
        }
        StartMovementEffects();

        isCheckingClosing = false;
        isCheckingOpening = true;
        vanisher.Vanish();

        // Open hands the motor to the tail slider and Close gives it back to the head slider, so
        // only one drives at a time.
        headSlider.useMotor = false;
        tailSlider.useMotor = true;

        DisableColliders();
    }

    protected override void Close()
    {

        StartMovementEffects();

        if (openAtStart)
        {
            BushFadeIn();
        }
        else
        {
            BushFadeOut();
        }

        isCheckingClosing = true;
        isCheckingOpening = false;
        vanisher.Unvanish();
        
        headSlider.useMotor = true;
        tailSlider.useMotor = false;

        EnableColliders();
    }

    void EnableColliders()
    {
        foreach (SpringStuff sprStuff in springColliders)
        {
            sprStuff.closed = true;
        }
    }

    void DisableColliders()
    {
        foreach (SpringStuff sprStuff in springColliders)
        {
            sprStuff.closed = false;
        }
    }
}
