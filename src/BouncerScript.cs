/*
 * Attaches a spring to the target's rigidbody at the target's position. Each frame it stretches
 * the target's scale by how far this object has moved from it, which gives the target a springy
 * squash effect.
 */
using UnityEngine;

public class BouncerScript : MonoBehaviour {
    public Transform target;

    private float originalXScale;
    private float originalYScale;


    // Use this for initialization
    void Start () {
        transform.position = target.position;

        GetComponent<SpringJoint2D>().connectedBody = target.GetComponent<Rigidbody2D>();

        originalXScale = target.localScale.x;
        originalYScale = target.localScale.y;
    }
	
	// Update is called once per frame
	void Update () {
        // Scale is the original scale plus 0.3 times the offset on each axis. With original 1 and
        // this object 0.5 units above the target, the Y scale becomes 1.15; an offset below
        // shrinks it.
        target.gameObject.transform.localScale = new Vector3(originalXScale + (transform.position.x - target.position.x) * 0.3f, originalYScale + (transform.position.y - target.position.y) * 0.3f, 1f);
    }
}
