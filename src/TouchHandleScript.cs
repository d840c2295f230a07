/*
 * Pulls a goo toward the finger or mouse grabber that holds it. The script sits on a child of the
 * goo, and Start takes the parent's Rigidbody2D, collider, Eyes, Mesh, AudioModule and MoveStart
 * parts. StartTouch decides whether a grabber may take hold, and FixedUpdate then applies the pull
 * and turns the eyes toward the motion. TouchStopped ends a grab from the grabber's side;
 * AbandonTouch ends it from this side and tells the grabber. acceptTouch and ignoreTouch decide
 * whether new grabs are allowed.
 */
using UnityEngine;
using System.Collections;

public class TouchHandleScript : MonoBehaviour {

    GameObject touch;

    Rigidbody2D parentBody;

    bool touchActive;

    GameObject eyes;
    float targetRotation;

    GameObject audioObject;
    GooAudioScript audioScript;

    GameObject moveEffectObject;

	public bool disablePhysicsMaterialOnTouch;

    public bool rotateMesh;

    GameObject mesh;

    EmotionController emotions;

    CircleCollider2D col;
    PhysicsMaterial2D physMat;

    public float forceMultiplier = 1f;

    Vector2 forceVector = Vector2.zero;

    public bool rotateToVelocity = true;

    bool acceptTouch = true;

    bool ignoreTouch;

	// Use this for initialization
	void Start () {        
        
        parentBody = transform.parent.GetComponent<Rigidbody2D>();

        eyes = transform.parent.Find("Eyes").gameObject;

        mesh = transform.parent.Find("Mesh").gameObject;

        audioObject = transform.parent.Find("AudioModule").gameObject;
        audioScript = audioObject.GetComponent<GooAudioScript>();

        moveEffectObject = transform.parent.Find("MoveStart").gameObject;

        emotions = transform.parent.gameObject.GetComponent<EmotionController>();

        col = transform.parent.GetComponent<CircleCollider2D>();
	}

	void FixedUpdate () {
        if (touchActive && !ignoreTouch)
        {
            // Offset from the body to the grabber. It is capped at 3 units, so an offset of (5,0)
            // becomes (3,0).
            forceVector.Set(touch.transform.position.x - parentBody.position.x, touch.transform.position.y - parentBody.position.y);

            forceVector = Vector2.ClampMagnitude(forceVector, 3f);

            // With a fixedDeltaTime of 0.02 the factors come to 125 per unit of offset, so a
            // capped offset of 3 with a multiplier of 1 pushes with 375. The speed is then held at
            // 3 or below.
            parentBody.AddForce(forceVector * forceMultiplier * 250f * Time.fixedDeltaTime * 25f);

            parentBody.velocity = Vector2.ClampMagnitude(parentBody.velocity, 3);


        }


        // Rotate eyes towards the direction you're moving to

        if (rotateToVelocity)
        {
            // Below a speed of 1.5 the eyes keep their last heading. A velocity of (0,2) gives an
            // angle of 90 and a target rotation of 180, which the eyes approach by 5% each fixed
            // step.
            if (parentBody.velocity.magnitude > 1.5f)
            {
                targetRotation = Mathf.Atan2(parentBody.velocity.y, parentBody.velocity.x) * Mathf.Rad2Deg;
                eyes.transform.rotation = Quaternion.Lerp(eyes.transform.rotation, Quaternion.Euler(0f, 0f, targetRotation + 90), 0.05f);

                if (rotateMesh)
                {
                    mesh.transform.rotation = eyes.transform.rotation;
                }
            }
        }


	}

    public bool StartTouch(GameObject newTouch)
    {
        // Refuses while another grab is held, while touch is rejected, or during an ignore period.
        // Returning true is what lets TouchGrabberScript keep this object as its target.
        if ( touchActive || !acceptTouch || ignoreTouch)
        {
            return false;
        }

		if (disablePhysicsMaterialOnTouch) {
			DisablePhysicsMaterial();
		}

        touchActive = true;
        touch = newTouch;

        PlaySound("Touch");

        if (moveEffectObject)
        {
            moveEffectObject.SendMessage("GooTouched");
            moveEffectObject.SendMessage("StartParticle");
        }

        if (emotions)
        {
            emotions.PlayAnimation("selection");
        }

        return true;
    }

    public void TouchStopped()
    {
		if (disablePhysicsMaterialOnTouch) {
			EnablePhysicsMaterial();
		}

        touchActive = false;

        if (moveEffectObject)
        {
            moveEffectObject.SendMessage("GooTouchEnd");
        }
    }

    public void AbandonTouch()
    {
		if (touchActive)
		{
			if (disablePhysicsMaterialOnTouch) {
				EnablePhysicsMaterial ();
			}

			// Tells the grabber to forget this object, so it does not later send TouchStopped for
			// a grab that has already ended here.
			touch.SendMessage ("AbandonTouch");

			touchActive = false;

			if (moveEffectObject) {
				moveEffectObject.SendMessage ("GooTouchEnd");
			}
		}
    }

    public void IgnoreTouchForSeconds(float secs)
    {
        StartCoroutine("IgnoreTimer", secs);
    }

    IEnumerator IgnoreTimer(float secs)
    {
        // This pauses an active grab for secs and then resumes it, if it is still held; new
        // grabs are refused meanwhile.
        ignoreTouch = true;

        yield return new WaitForSeconds(secs);

        ignoreTouch = false;
    }

    void OnDisable()
    {
        // The ignore timer stops with the object, so touches are taken again once it is back.
        ignoreTouch = false;
    }

    public void PlaySound(string tag)
    {
        if (audioScript)
        {
            audioScript.PlaySound(tag);
        }
        else
        {
            Debug.LogError(gameObject.name + " doesn't have an AudioModule child object.");
        }
    }

    public void DisableSound()
    {
        audioObject.SetActive(false);
    }

    public void AcceptTouch()
    {
        acceptTouch = true;
    }

    public void RejectTouch()
    {
        acceptTouch = false; 
    }

    private void DisablePhysicsMaterial() {
        // The original material is saved only once, so disabling it again cannot overwrite the
        // saved copy with null.
        if (physMat == null)
        {
            physMat = col.sharedMaterial;
        }

        col.sharedMaterial = null;

        bool state = col.enabled;
        
        // Turning the collider off and on re-adds it to physics with the new material. The saved
        // state is then restored, so a collider that was disabled stays disabled.
        col.enabled = false;
        col.enabled = true;

        col.enabled = state;
    }

    private void EnablePhysicsMaterial(){
        col.sharedMaterial = physMat;

        bool state = col.enabled;

        col.enabled = false;
        col.enabled = true;

        col.enabled = state;
    }
}
