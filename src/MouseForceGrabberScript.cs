/*
 * Lets the mouse grab goos in the editor and deactivates itself in builds. It follows the cursor
 * and, while the left button is held, checks the point under the cursor until it finds a
 * Player-tagged collider on acceptLayer, then sends that object StartTouch. Releasing the button
 * sends TouchStopped.
 */
using UnityEngine;

public class MouseForceGrabberScript : MonoBehaviour {

    public LayerMask acceptLayer;
    bool isCasting;
    Rigidbody2D targetBody;
    GameObject targetObject;
    public float forceMultiplier = 1f;

    Vector2 forceVector = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (!isCasting && Input.GetMouseButtonDown(0))
        {
            isCasting = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (targetObject)
            {
                targetObject.SendMessage("TouchStopped");
                targetObject = null;
            }
            isCasting = false;
        }

        if (isCasting)
        {
            // A zero direction and zero distance turn the raycast into a point test at the cursor
            // position.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, acceptLayer);

            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
            {
                targetObject = hit.collider.gameObject;

                targetObject.SendMessage("StartTouch", gameObject);

                isCasting = false;
            }
        }
    }

    /// <summary>
    /// Received from TouchHandleScript.AbandonTouch; clears the target without sending
    /// TouchStopped.
    /// </summary>
    void AbandonTouch()
    {
        isCasting = false;
        targetObject = null;
    }
}
