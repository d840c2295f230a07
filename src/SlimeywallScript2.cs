/*
 * Each frame slows the object named BouncyGoo with a drag of 50 while it is within stickyDistance
 * of this object's Center child, and otherwise restores the drag it had at Start.
 */
using UnityEngine;

public class SlimeywallScript2 : MonoBehaviour {


    GameObject bouncy;
    Vector2 toBouncy;
    GameObject center;
    float stickyDistance = 1.5f;

    float origDrag;
	// Use this for initialization
	void Start () 
    {
	    bouncy = GameObject.Find("BouncyGoo");
        center = transform.Find("Center").gameObject;
        origDrag = bouncy.GetComponent<Rigidbody2D>().drag;
	}
	
	// Update is called once per frame
	void Update () 
    {
        toBouncy = new Vector2(center.transform.position.x - bouncy.transform.position.x, center.transform.position.y - bouncy.transform.position.y);
        
        // At 1.5 units apart or more the original drag applies.
        if(toBouncy.magnitude < stickyDistance)
        {
            bouncy.GetComponent<Rigidbody2D>().drag = 50f;
        }
        else
        {
            bouncy.GetComponent<Rigidbody2D>().drag = origDrag;
        }
	
	}
}
