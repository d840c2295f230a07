/*
 * Tracks one finger for SimpleTouchManager, which calls StartTouch, then RefreshTouch each frame
 * with the screen position, then StopTouch. While casting, Update checks the world point under the
 * finger on acceptLayer and asks a Player-tagged handle to accept the grab.
 */
using UnityEngine;

public class TouchGrabberScript : MonoBehaviour
{
    public LayerMask acceptLayer;

    bool isCasting;
    Touch pointer;
    Vector2 touchPosition;
    GameObject targetObject;

    // Use this for initialization
    void Start()
    {

    }

    public void StartTouch()
    {
        isCasting = true;
    }

    public void StopTouch()
    {
        isCasting = false;
        if (targetObject)
        {
            targetObject.SendMessage("TouchStopped");
            targetObject = null;
        }
    }

    public void RefreshTouch(Vector2 pos)
    {
        touchPosition = pos;
        transform.position = Camera.main.ScreenToWorldPoint(touchPosition);
    }
    /// <summary>
    /// Sent back by the handle when the handle drops the grab itself, so no TouchStopped goes back
    /// to it.
    /// </summary>
    public void AbandonTouch()
    {
        isCasting = false;
        targetObject = null;
    }

	// Update is called once per frame
	void Update () {

        if (isCasting)
        {

            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPosition), Vector2.zero, 0, acceptLayer);

            // Casting stops only when the handle's StartTouch accepts. A refused or empty touch
            // keeps checking, so it can grab a goo the finger slides onto.
            if (hit.collider != null && hit.collider.gameObject.tag == "Player" && hit.collider.gameObject.GetComponent<TouchHandleScript>().StartTouch(gameObject))
            {
                targetObject = hit.collider.gameObject;

                isCasting = false;
            }
        }
	}

}
