/*
 * While a collider stays in this trigger, pushes its rigidbody away from this object and plays
 * this object's AudioSource if present; justAffectGoos limits this to Goo-tagged objects,
 * otherwise any object with a Rigidbody2D is pushed.
 */
using UnityEngine;

public class RepulsionScript : MonoBehaviour {

    public float forceMultiplier = 1000.0f;
    public bool justAffectGoos = true;
    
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
            // The force is forceMultiplier times the offset from here to the other object, so it
            // grows with distance: 0.5 units right at 1000 gives 500 right.
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(-forceMultiplier * (transform.position - other.gameObject.transform.position));
            
            if(GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }

        if (!justAffectGoos && other.gameObject.GetComponent<Rigidbody2D>())
        {
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(-forceMultiplier * (transform.position - other.gameObject.transform.position));

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }
	
}
