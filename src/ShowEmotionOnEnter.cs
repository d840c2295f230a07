/*
 * Asks any collider that enters or leaves this trigger to play the emotion animation named for
 * that event, ignoring colliders with no receiver.
 */
using UnityEngine;

public class ShowEmotionOnEnter : MonoBehaviour {
	public string emotionName;
	public string emotionNameOnExit;
	
	void OnTriggerEnter2D(Collider2D other) {
		other.SendMessage("PlayAnimation", emotionName, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTriggerExit2D(Collider2D other) {
		other.SendMessage("PlayAnimation", emotionNameOnExit, SendMessageOptions.DontRequireReceiver);
	}
}
