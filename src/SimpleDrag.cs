using UnityEngine;

public class SimpleDrag : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Moves at most 2 world units per second toward the first touch.
        float speed = 2;

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // ScreenToWorldPoint with z 0 puts the target at the camera plane's z, so the target
            // keeps this object's own z.
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
            touchPos.z = transform.position.z;
            transform.position = Vector3.MoveTowards(transform.position, touchPos, Time.deltaTime * speed);
        }
	}
}
