/*
 * Switches every Animator in the assigned array on or off in one call.
 */
using UnityEngine;

public class SetAnimatorEnabled: MonoBehaviour {

    public Animator[] animators;

    public void SetAnimators(bool enable)
    {
        foreach(Animator animator in animators)
        {
            animator.enabled = enable;
        }
    }
}
