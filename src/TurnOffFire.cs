/*
 * Turns a bonfire fully off when asked, and broadcasts LightOff to any collider named StickyGoo
 * that enters this trigger.
 */
using UnityEngine;

public class TurnOffFire : MonoBehaviour {

    public BonfireSteamCollision bonfireCollision;
    public FlameBonfireScript bonfireScript;

    // Use this for initialization
    void Start ()
    {
		
	}

    public void TurnOffBonfire()
    {
        if (bonfireScript != null)
        {
            bonfireScript.TurnLightFullyOff();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "StickyGoo")
        {
            // The broadcast also reaches the goo's children, and a missing receiver is ignored.
            other.BroadcastMessage("LightOff", SendMessageOptions.DontRequireReceiver);
        }
    }
}
