/*
 * A StickyTetherScript whose Unstick also forwards the message and plays the unstick sound only
 * while targetMushroom is not released.
 */
using UnityEngine;

public class MushroomPuller : StickyTetherScript
{

    public Mushroom2 targetMushroom;

    protected override void Unstick()
    {
        spring.enabled = false;

        if (sendMessages && messageTarget)
        {
            messageTarget.SendMessage("Unstick");
        }

        if (setParentKinematic) transform.parent.GetComponent<Rigidbody2D>().isKinematic = true;

        // Once StopGrab has released the mushroom, the sound is skipped.
        if (!targetMushroom.Released)
        {
            PlaySound(unstickSound);
        }
    }
}
