/*
 * Fills the ditch with a Boulder-tagged object that hits it. The hit disables the ditch collider,
 * knocks the boulder away from the ditch with an impulse, and plays a puff and a sound. Half a
 * second later Fill hides the boulder and its follower and swaps the open sprite for the full one.
 */
using UnityEngine;

public class FillDitch : MonoBehaviour
{
    GameObject boulder;

    public float pushPower = 4800.5f;

    public GameObject spriteOpen;
    public GameObject spriteFull;

    public ParticleSystem puffEffect;

    public AudioClip fillSound;
    public AudioSource aud;

    PolygonCollider2D myCollider;


	// Use this for initialization
	void Start ()
    {
        myCollider = GetComponent<PolygonCollider2D>();
	}
	

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Boulder")
        {
            // Kept so the delayed Fill knows which boulder to hide.
            boulder = coll.gameObject;
            myCollider.enabled = false;
            coll.gameObject.GetComponent<Rigidbody2D>().AddForce((coll.transform.localPosition - transform.localPosition).normalized * pushPower, ForceMode2D.Impulse);

            puffEffect.Play();

            

            aud.clip = fillSound;
            aud.Play();

            Invoke("Fill", 0.5f);
        }
    }

    void Fill()
    {
        boulder.SetActive(false);

        boulder.transform.parent.GetComponentInChildren<FollowScript>().gameObject.SetActive(false);

        

        spriteOpen.SetActive(false);
        spriteFull.SetActive(true);
    }

}
