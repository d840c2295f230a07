/*
 * Each frame pushes this rigidbody toward targetObject in the XY plane.
 */
using UnityEngine;

public class SimpleMoveToScript : MonoBehaviour {

    public GameObject targetObject;
    private Vector2 vec;
    private Rigidbody2D body;
    public float forceMultiplier = 1.0f;
    

	// Use this for initialization
	void Start () 
    {
	    body = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        vec.Set(targetObject.transform.position.x - transform.position.x, targetObject.transform.position.y - transform.position.y);

        // Normalising makes the force forceMultiplier in size at any distance; it is zero when
        // both positions coincide.
        body.AddForce(vec.normalized * forceMultiplier);
	}
}
