/*
 * Pushes this body toward a target with forces applied in coroutines, one step per physics tick,
 * and blocks touch on GooReactionScript while moving. Start caches components. When startOutside
 * is set, or the scene name starts with "forest", it offsets the body by startPosDelta. EnterLevel
 * then drives the body back to its placed position with its solid colliders off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveToScript : MonoBehaviour {

	public bool startOutside;
	public Vector3 startPosDelta;
	private Vector3 targetPos;
	public float startWaitTimeScene, startWaitTimeGoo;

	private Collider2D[] colliders;
	private Rigidbody2D body;
	private float forceMultiplier;
	private Vector2 forceVector;

	private GooReactionScript reactionScript;
	private GameObject handle;
	private Collider2D mainCollider;

	// Use this for initialization
	void Start()
	{
	    mainCollider = GetComponent<Collider2D>();
		body = GetComponent<Rigidbody2D>();
		forceMultiplier = GetComponentInChildren<TouchHandleScript>().forceMultiplier;
		reactionScript = GetComponent<GooReactionScript>();

		handle = transform.Find("Handle").gameObject;

		if (Application.loadedLevelName.StartsWith("forest")) startOutside = true;

		// Only colliders enabled at Start are kept, so EnableColliders and DisableColliders never
		// touch ones that began disabled.
		colliders = gameObject.GetComponentsInChildren<Collider2D>();
		List<Collider2D> enabledColliders = new List<Collider2D>(colliders);
		enabledColliders.RemoveAll(c => !c.enabled);
		colliders = enabledColliders.ToArray();
		if (startOutside)
		{
			this.targetPos = this.transform.position;
			this.transform.position = this.transform.position + this.startPosDelta;
			this.StartCoroutine("EnterLevel");
		}
	}

	public void MoveTo(Vector3 targetPosition)
	{
		// Started by name, so it can also be stopped by name with StopCoroutine.
		this.StartCoroutine("MoveToCoro", targetPosition);
	}

	private IEnumerator MoveToCoro(Vector3 targetPosition)
	{
		reactionScript.DisableTouch();
		this.targetPos = targetPosition;
		this.targetPos.z = 0;

		yield return new WaitForSeconds(0f);

		while (Vector3.Distance(this.gameObject.transform.position, this.targetPos) > 1f)
		{
			forceVector.Set(targetPos.x - transform.position.x, targetPos.y - transform.position.y);
			forceVector = Vector2.ClampMagnitude(forceVector, 1f);
			// The force points at the target with length at most 1, then is scaled by
			// forceMultiplier·350·fixedDeltaTime·25; at a 0.02 step that is 175 times
			// forceMultiplier.
			body.AddForce(forceVector * forceMultiplier * 350 * Time.fixedDeltaTime*25);
			// Velocity is multiplied by fixedDeltaTime before capping at 1, so at a 0.02 step a
			// speed of 10 drops to 0.2; each tick mostly cancels the previous motion.
			body.velocity = Vector2.ClampMagnitude(body.velocity * Time.fixedDeltaTime, 1f);

			yield return new WaitForFixedUpdate();
		}
		body.velocity = Vector2.zero;
		reactionScript.EnableTouch();
	}

	public void MoveToConfirm(Vector3 targetPosition, GameObject sender)
	{
		this.StartCoroutine(MoveToConfirmCoro(targetPosition, sender));
	}

	private IEnumerator MoveToConfirmCoro(Vector3 targetPosition, GameObject sender)
	{
		reactionScript.DisableTouch();
		this.targetPos = targetPosition;
		this.targetPos.z = 0;

		yield return new WaitForSeconds(0f);

        while (Vector3.Distance(this.gameObject.transform.position, this.targetPos) > 1f)
		{
			forceVector.Set(targetPos.x - transform.position.x, targetPos.y - transform.position.y);
			forceVector = Vector2.ClampMagnitude(forceVector, 1f);
			body.AddForce(forceVector * forceMultiplier * 350 * Time.fixedDeltaTime * 25);
			body.velocity = Vector2.ClampMagnitude(body.velocity * Time.fixedDeltaTime, 1f);

			yield return new WaitForFixedUpdate();
		}

		// On arrival the sender is notified; unlike MoveToCoro, touch is not re-enabled here.
		sender.SendMessage("TransitionConfirmation", SendMessageOptions.DontRequireReceiver);
		body.velocity = Vector2.zero;
	}

	private IEnumerator EnterLevel()
	{
		handle.SetActive(false);
		DisableColliders();
        reactionScript.DisableTouch();
	    yield return new WaitForSeconds(startWaitTimeScene + startWaitTimeGoo);

        while (Vector3.Distance(this.gameObject.transform.position, this.targetPos) > 0.15f)
        {
			forceVector.Set(targetPos.x - transform.position.x, targetPos.y - transform.position.y);
			forceVector = Vector2.ClampMagnitude(forceVector, 1f);
			body.AddForce(forceVector * forceMultiplier * 350 * Time.fixedDeltaTime*25);
			// Here velocity is capped at 1.5·fixedDeltaTime, which is 0.03 at a 0.02 step, and the
			// arrival radius is 0.15 instead of 1.
			body.velocity = Vector2.ClampMagnitude(body.velocity, 1.5f * Time.fixedDeltaTime);

            yield return new WaitForFixedUpdate();
        }
	    body.velocity = Vector2.zero;
        reactionScript.EnableTouch();
		handle.SetActive(true);
		EnableColliders();
        reactionScript.PlaySound("LevelStart");
	}

	public void DisableColliders()
	{
		if (colliders != null)
		{
			foreach (Collider2D collider in colliders)
			{
				if (!collider.isTrigger)
					collider.enabled = false;
			}
		}
		// The main collider may be among the cached ones just switched off, so it is re-enabled,
		// but as a trigger.
		mainCollider.enabled = true;
		mainCollider.isTrigger = true;
	}

	public void EnableColliders()
	{
		if (colliders != null)
		{
			foreach (Collider2D collider in colliders)
			{
				// The main collider is still a trigger at this point, so it is skipped; it stayed
				// enabled and becomes solid below.
				if (!collider.isTrigger)
					collider.enabled = true;
			}
		}
		mainCollider.isTrigger = false;
	}
}
