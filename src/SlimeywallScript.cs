/*
 * Gives objects on the BouncyCore layer slimeDrag while they are inside this trigger, and sets
 * originalDrag when they leave.
 */
using UnityEngine;

public class SlimeywallScript : MonoBehaviour {

    public float originalDrag = 1.0f;
    public float slimeDrag = 45.0f;
    

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("BouncyCore"))
        {
            other.gameObject.GetComponent<Rigidbody2D>().drag = slimeDrag;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("BouncyCore"))
        {
            // Sets the fixed originalDrag, not whatever drag the object had before entering.
            other.gameObject.GetComponent<Rigidbody2D>().drag = originalDrag;
        }
    }
}
