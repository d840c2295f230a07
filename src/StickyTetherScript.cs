/*
 * Tethers this object through its SpringJoint2D to a goo named "StickyGoo" when that goo enters
 * its trigger, and releases it once the goo is breakDistance or farther away. Other goo are nudged
 * away at most once per second. The spring's enabled flag serves as the stuck state. With
 * setParentKinematic, sticking makes the parent body dynamic and unsticking makes it kinematic
 * again.
 */
using UnityEngine;

public class StickyTetherScript : MonoBehaviour
{
	public bool sendMessages;
	public GameObject messageTarget;
	protected SpringJoint2D spring;
	protected GameObject sticky;
	public float breakDistance = 1f;

	public AudioClip stickSound, unstickSound, nudgeSound;

	public bool setParentKinematic = true;

	protected AudioSource aud;

	protected Rigidbody2D body;
	protected float lastNudge = 0f;

	private bool tetherDisabled = false;

	// Use this for initialization
	protected void Start()
	{
		spring = GetComponent<SpringJoint2D>();
		aud = GetComponent<AudioSource>();
		// A spatial blend of 0 plays clips as 2D sound, whatever the position.
		aud.spatialBlend = 0f;
		body = GetComponent<Rigidbody2D>();
	}

	// Update is called once per frame
	protected void Update()
	{
		if (sticky)
		{
			if (spring.enabled)
			{
				Vector2 dist = new Vector2(transform.position.x - sticky.transform.position.x, transform.position.y - sticky.transform.position.y);
				if (dist.magnitude >= breakDistance)
				{
					this.Unstick();
				}
			}
		}
	}

	virtual protected void Unstick()
	{
		spring.enabled = false;

		if (sendMessages && messageTarget)
			messageTarget.SendMessage("Unstick", SendMessageOptions.DontRequireReceiver);

		if (setParentKinematic) transform.parent.GetComponent<Rigidbody2D>().isKinematic = true;
		PlaySound(unstickSound);
	}

	public void DisableTether()
	{
		spring.enabled = false;
		// Stick checks this flag, so once it is set the tether can no longer reattach.
		tetherDisabled = true;
	}

	virtual protected void Stick(Collider2D other)
	{
		if (spring.enabled) return;
		if (tetherDisabled) return;
		// sticky is not cleared on Unstick; Update only measures it while the spring is enabled.
		sticky = other.gameObject;
		spring.enabled = true;
		spring.connectedBody = other.GetComponent<Rigidbody2D>();
		if (sendMessages && messageTarget) messageTarget.SendMessage("Stick");
		sticky.SendMessage("PlaySound", "ButtonPressed");
		if (setParentKinematic) transform.parent.GetComponent<Rigidbody2D>().isKinematic = false;
		PlaySound(stickSound);
	}

	virtual protected void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Goo")
		{
			if (other.gameObject.name == "StickyGoo")
			{
				this.Stick(other);
			}
			else if (Time.time - lastNudge > 1f)
			{
				other.SendMessage("PlaySound", "Disgust", SendMessageOptions.DontRequireReceiver);
				other.gameObject.SendMessage("PlayAnimation", "spider", SendMessageOptions.DontRequireReceiver);
				// Points from the goo toward this object, so the 500 force pushes this body away
				// from the goo.
				Vector2 vect = new Vector2(transform.position.x - other.transform.position.x, transform.position.y - other.transform.position.y);

				if (body) body.AddForce(vect.normalized * 500f);
				if (nudgeSound) aud.PlayOneShot(nudgeSound);
				lastNudge = Time.time;
			}
		}
	}

	protected void PlaySound(AudioClip cliptoplay)
	{
		if (!aud || !cliptoplay) return;
		aud.clip = cliptoplay;
		aud.Play();
	}
}
