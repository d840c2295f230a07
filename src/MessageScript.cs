/*
 * Sends a named message by SendMessage to targetObject, on activation, deactivation, trigger entry
 * or mouse click, as its flags choose. If no target is set, the first collider that passes the
 * name and tag filters becomes the target and stays it. The disableThisAfterFirstSend flag locks
 * sending after the first delivery.
 */
using UnityEngine;

public class MessageScript : MonoBehaviour
{
	public bool sendMessageOnActivation;
	public bool sendMessageOnDeactivation;
	public bool sendMessageOnTriggerEnter = true;
	public bool sendMessageOnMouseDown;
	public string requiredNameOnTriggerEnter;
	public string requiredTagOnTriggerEnter;
	public string message;
	public GameObject targetObject;
	public bool disableThisAfterFirstSend;
	public bool sendMessageToTriggerer;
	private bool isLocked = false;

	// Use this for initialization
	void Start ()
	{

	}


	void Activate ()
	{
		if (sendMessageOnActivation) 
		{
			Send();
		}
	}

	void Deactivate ()
	{
		if (sendMessageOnDeactivation) 
		{
			Send();
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (targetObject == null) 
		{
			// An empty filter accepts any name or tag.
			if (requiredNameOnTriggerEnter == string.Empty || other.name == requiredNameOnTriggerEnter)
			{
				if (requiredTagOnTriggerEnter == string.Empty || other.tag == requiredTagOnTriggerEnter) 
				{
					// Only the first matching collider is captured, and later sends keep going to
					// it.
					targetObject = other.gameObject;
				}
			}
		}
		if(sendMessageOnTriggerEnter)
		{
			if (requiredNameOnTriggerEnter == string.Empty || other.name == requiredNameOnTriggerEnter)
			{
				if (requiredTagOnTriggerEnter == string.Empty || other.tag == requiredTagOnTriggerEnter) 
				{
						Send();
				}
			}
		}
	}


	void OnMouseDown()
	{
		if (sendMessageOnMouseDown)
		{
			Send();
		}
	}


	void Send ()
	{
		if (message == null || targetObject == null || isLocked) 
		{
			return;
		}

		if (targetObject) 
		{
			targetObject.SendMessage(message); 
		}


		if (disableThisAfterFirstSend) 
		{
			// The lock is set only after a message has actually gone out.
			isLocked = true;
		}
	}

}
