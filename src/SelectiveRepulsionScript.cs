/*
 * Pushes rigidbodies in this trigger away from this object, with per-kind flags that pick goo
 * objects by the exact names StickyGoo, SturdyGoo, BouncyGoo and GooeyGoo. justAffectGoos chooses
 * one of two exclusive branches: Goo-tagged objects are pushed only when named and flagged, or any
 * rigidbody is pushed unless it is tagged GooOutside or is a named goo whose flag is off.
 */
using UnityEngine;

public class SelectiveRepulsionScript : MonoBehaviour {

    public float forceMultiplier = 1000.0f;
    public bool justAffectGoos;
    public bool affectSticky = true;
    public bool affectBouncy = true;
    public bool affectGooey = true;
    public bool affectSturdy;
    
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    void OnTriggerStay2D(Collider2D other)
    {
        if (justAffectGoos && other.tag == "Goo")
        {
            if( (other.gameObject.name == "StickyGoo" && affectSticky) ||
                (other.gameObject.name == "SturdyGoo" && affectSturdy) ||
                (other.gameObject.name == "BouncyGoo" && affectBouncy) ||
                (other.gameObject.name == "GooeyGoo" && affectGooey)
            )
            {
                other.gameObject.GetComponent<Rigidbody2D>().AddForce(-forceMultiplier * (transform.position - other.gameObject.transform.position));
            }
            // The sound plays for any Goo-tagged object, even one the flags kept from being
            // pushed.
            if(GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }

        if (!justAffectGoos && other.gameObject.GetComponent<Rigidbody2D>())
        {
            if(other.tag == "GooOutside")
            {
                return;
            }

            // Names outside this list are pushed in this branch whatever the flags say.
            if( (other.gameObject.name == "StickyGoo" && !affectSticky) ||
                (other.gameObject.name == "SturdyGoo" && !affectSturdy) ||
                (other.gameObject.name == "BouncyGoo" && !affectBouncy) ||
                (other.gameObject.name == "GooeyGoo" && !affectGooey)
            )
            {
                return;
            }
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(-forceMultiplier * (transform.position - other.gameObject.transform.position));

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }
	
}
