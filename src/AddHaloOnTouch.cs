/*
 * Lets touch events start and stop a halo animation by switching the Animator's isTouching flag on
 * and off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AddHaloOnTouch : MonoBehaviour 
{

    private Animator haloAnimation;

	// Use this for initialization
	void Start () 
    {
        // Cached in Start, so both methods throw if they are called before it.
        haloAnimation = GetComponent<Animator>();
	}

    public void StartHaloAnimation() 
    {
        haloAnimation.SetBool("isTouching", true);
    }

    public void StopHaloAnimation() 
    {
         haloAnimation.SetBool("isTouching", false);
    }
}
