/*
 * For a Leaf-tagged collider, tells the parent LeafEnter and sends the leaf TriggerObject with the
 * parent object.
 */
using UnityEngine;

public class LeafDetectionScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Leaf") {
			transform.parent.SendMessage("LeafEnter", SendMessageOptions.DontRequireReceiver);
			other.SendMessage("TriggerObject", transform.parent.gameObject);
		}
	}
}
