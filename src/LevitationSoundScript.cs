using UnityEngine;

public class LevitationSoundScript : MonoBehaviour {
	private AudioSource aud;
	private Rigidbody2D body;
	private int index;
	// Use this for initialization
	void Start () {
		aud = GetComponent<AudioSource>();
		body = transform.parent.GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		// Speed 7 maps to pitch 1, capped at 1.5 from 10.5 upward; pitch eases 4% toward it each
		// frame to avoid jumps.
		float targetPitch = Mathf.Clamp(body.velocity.magnitude / 7.0f, 0f, 1.5f);
		aud.pitch = Mathf.Lerp(aud.pitch, targetPitch, 0.04f);
	}
}
