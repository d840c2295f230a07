/*
 * Each frame pushes this rigidbody directly away from the Sun object.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour
{
    public GameObject Sun;
    private Vector3 position;
    private Vector3 sunPosition;
    private Vector3 direction;
    public int moveSpeed = 10;
    public GameObject goo;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        MoveShadow();
	}

    void MoveShadow()
    {
        position = transform.position;
        sunPosition = Sun.transform.position;
        direction = position - sunPosition;
        // The force grows with distance from the Sun and is scaled by frame time: 2 units away
        // with moveSpeed 10 gives 20 times deltaTime.
        GetComponent<Rigidbody2D>().AddForce(moveSpeed * direction * Time.deltaTime);
    }
}
