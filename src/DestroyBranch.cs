/*
 * Replaces the base break sequence with these steps in order: warm-up particles and a message to
 * sturdy, a wait of breakWaitTime, then break particles, the stage-three visual, sound, a camera
 * shake, and finally disabling both the collider and walls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyBranch : BreakableWallScript
{
    public GameObject walls;
    
    protected override IEnumerator BreakUtil()
    {
        preBreakPsys.Play();
        sturdy.SendMessage("SturdyWallBreak", breakWaitTime);
        yield return new WaitForSeconds(breakWaitTime);

        breakPsys.Play();

        stage1_Object.SetActive(false);
        stage2_Object.SetActive(false);
        stage3_Object.SetActive(true);

        GameObject audioObject = new GameObject();
        aud.clip = breakingSound;
        aud.Play();

        shakeScript.Shake(1.5f);

        col.enabled = false;
        walls.SetActive(false);
    }
    
}
