/*
 * Carries the BouncyGoo object along a straight track between point1 and point2. A hit at one end
 * starts a jump when the goo is moving fast enough toward the other end. Update then moves it
 * there over jumpTime seconds with its collider and touch disabled.
 */
using UnityEngine;

public class JumptrackScript : MonoBehaviour {
	public Transform point1;
	public Transform point2;
	private Transform startTransform;
	private Transform endTransform;
	private CircleCollider2D bouncyCollider;
	/// <summary>
	/// t runs from 0 to 1 across a jump, so starting at 1 means no jump is in progress.
	/// </summary>
	private float t = 1f;
	public float jumpTime = 1f;
	public bool jumping = false;
	public JumptrackScript otherTrack;
	private float lastJumpTime;
	private bool ignoreNextHit1 = false;
	private bool ignoreNextHit2 = false;
	private Rigidbody2D rig;
	// Use this for initialization
	void Start () {
		bouncyCollider = GameObject.Find("BouncyGoo").GetComponent<CircleCollider2D>();
		rig = bouncyCollider.GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		if (t < 1) {
			bouncyCollider.transform.position = Vector3.Lerp(startTransform.position, endTransform.position, t);
			// With jumpTime 1 at 60 frames per second, t gains about 0.017 per frame, so the jump
			// lasts about 60 frames.
			t += Time.deltaTime/jumpTime;
		} else if (jumping){
			EndJump();
		}
	}

	public void Hit1() {
		if (ignoreNextHit1) {
			ignoreNextHit1 = false;
			return;
		}
		if (!Jump(point1,point2)) {
			return;
		}
		// The goo ends at point2, so the next Hit2 is ignored once rather than sending it straight
		// back.
		ignoreNextHit2 = true;
		ignoreNextHit1 = false;
	}

	public void Hit2() {
		if (ignoreNextHit2) {
			ignoreNextHit2 = false;
			return;
		}
		if (!Jump(point2,point1)) {
			return;
		}
		ignoreNextHit2 = false;
		ignoreNextHit1 = true;
	}

	private bool Jump(Transform start, Transform end) {
		// A jump needs no jump already running, a speed of at least 10 and a velocity within 65
		// degrees of the start-to-end direction.
		if ((t < 1 && t > 0) || jumping || rig.velocity.magnitude < 10 || Vector2.Angle(rig.velocity, new Vector2(end.transform.position.x - start.transform.position.x, end.transform.position.y - start.transform.position.y)) > 65) {
			return false;
		}
		startTransform = start;
		endTransform = end;
		t = 0;
		bouncyCollider.gameObject.SendMessage("Jump");
		bouncyCollider.gameObject.SendMessage("DisableTouch");
		bouncyCollider.enabled = false;
		jumping = true;
		lastJumpTime = Time.time;
		return true;
	}
	
	private void EndJump() {
		bouncyCollider.enabled = true;
		bouncyCollider.gameObject.SendMessage("EnableTouch");
		jumping = false;
	}
}
