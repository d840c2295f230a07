/*
 * Moves the object sideways each frame by speed times direction.x per second, in its own local
 * space; direction.y is not used. With speed 5 and direction (-1, 0), it drifts 5 units left per
 * second. When looping, the cloud jumps back to its start position once it is left of the camera's
 * centre and IsVisibleFrom reports it unseen by the main camera.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour {

	public bool isLooping = false;
	
	public float speed = 5;
	public Vector2 direction = new Vector2(-1,0);
	
	private Vector3 startPosition;
	private GameObject cloud;
	

	// Use this for initialization
	void Start () {
		
		cloud = gameObject;
		
		startPosition = cloud.transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 translation = new Vector3(speed * direction.x, 0);
		translation *= Time.deltaTime;
		transform.Translate (translation);

		if(isLooping) {
			
			
			if(cloud.transform.position.x < Camera.main.transform.position.x) {
				if(!cloud.GetComponent<Renderer>().IsVisibleFrom(Camera.main)) {
					
					cloud.transform.position = startPosition;
				}
			}
			
		}
		
		
	}
}
