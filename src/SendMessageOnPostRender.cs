/*
 * Relays Unity's OnPostRender callback to the assigned target object through SendMessage.
 */
using UnityEngine;

public class SendMessageOnPostRender : MonoBehaviour {

	public GameObject target;
	
    public void OnPostRender()
    {
        if (target)
        {
            target.SendMessage("OnPostRender");
        }
    }
}
