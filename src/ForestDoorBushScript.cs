/*
 * Shakes a bush and lets tentacle pieces pass through it. Pieces that belong under this object and
 * whose names start with TentaclePiece are hidden and made non-solid while inside its trigger, and
 * restored when they leave. StartShaking fires the bush Animator's Active trigger and plays leaf
 * particles, and a one-second coroutine then resets the trigger and stops the particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForestDoorBushScript : MonoBehaviour
{

    public GameObject tailPiece;
    public bool opening = false;
    SliderJoint2D tailPieceJoint;

    private ParticleSystem pSystem;
    private Animator shakeAnim;

    // Use this for initialization
    void Start()
    {
        if (!shakeAnim)
        {
            shakeAnim = transform.Find("Bush").GetComponent<Animator>();
        }
        if (!pSystem)
        {
            pSystem = transform.Find("LeafParticles").GetComponent<ParticleSystem>();
        }
        tailPieceJoint = tailPiece.transform.GetComponent<SliderJoint2D>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // IsChildOf also holds for deeper descendants and for this transform itself.
        if ((other.transform.IsChildOf(this.transform)) && other.gameObject.name.StartsWith("TentaclePiece"))
        {
            other.gameObject.GetComponent<Renderer>().enabled = false;
            other.gameObject.GetComponent<Collider2D>().isTrigger = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if ((other.transform.IsChildOf(this.transform)) && other.gameObject.name.StartsWith("TentaclePiece"))
        {
            other.gameObject.GetComponent<Renderer>().enabled = true;
            other.gameObject.GetComponent<Collider2D>().isTrigger = false;
        }
    }

    public void StopShaking()
    {
    }

    /// <summary>
    /// Looks up the child components itself in case it runs before Start. Each call starts a new
    /// timer without stopping earlier ones.
    /// </summary>
    public void StartShaking()
    {
        if (!shakeAnim)
        {
            shakeAnim = transform.Find("Bush").GetComponent<Animator>();
        }
        if (!pSystem)
        {
            pSystem = transform.Find("LeafParticles").GetComponent<ParticleSystem>();
        }
        shakeAnim.SetTrigger("Active");
        pSystem.Play();
        StartCoroutine("ShakeTimer");
    }

    IEnumerator ShakeTimer()
    {
        yield return new WaitForSeconds(1f);
        shakeAnim.ResetTrigger("Active");
        pSystem.Stop();
    }
}
