/*
 * Sets the drag of Goo bodies through messages: SetDrag with dragToSet on entry, SetOriginalDrag
 * on exit. DontRequireReceiver keeps objects without those handlers from raising errors.
 */
using UnityEngine;

public class DragSetScript : MonoBehaviour {
	public float dragToSet = 15f;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Goo" && other.gameObject.GetComponent<Rigidbody2D> ()) {
			other.SendMessage ("SetDrag", dragToSet,SendMessageOptions.DontRequireReceiver);		
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.tag == "Goo" && other.gameObject.GetComponent<Rigidbody2D> ()) {
			other.SendMessage ("SetOriginalDrag", SendMessageOptions.DontRequireReceiver);
		}
	}
}
