using UnityEngine;

public class BossGoalScript : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Plays the parent's sound, opens the camera menu, then removes this goal so it fires
		// once.
		if (other.tag == "Goo") 
		{
			transform.parent.GetComponent<AudioSource>().Play();
			Camera.main.gameObject.SendMessage("ShowMenu");
			Destroy (gameObject);
		}
	}
}
