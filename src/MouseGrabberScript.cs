/*
 * Drags a goo with the mouse through a SpringJoint2D on this object. It follows the cursor and,
 * after a left press, checks the cursor point until it hits a Player-tagged collider, then
 * attaches the spring to that collider's parent Rigidbody2D. Releasing the button detaches and
 * disables the spring.
 */
using UnityEngine;

public class MouseGrabberScript : MonoBehaviour {

    SpringJoint2D spring;

    bool isCasting;

	// Use this for initialization
	void Start () {
        spring = GetComponent<SpringJoint2D>();        
	}
	
	// Update is called once per frame
	void Update () {

        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (!isCasting && Input.GetMouseButtonDown(0))
        {
            isCasting = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            spring.enabled = false;
            spring.connectedBody = null;
            isCasting = false;
        }

        if (isCasting)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
            {
                                                
                spring.enabled = true;
                // The tagged collider's parent holds the body, so the spring pulls the parent.
                spring.connectedBody = hit.collider.gameObject.transform.parent.GetComponent<Rigidbody2D>();

                isCasting = false;
            }
        }

	}
}
