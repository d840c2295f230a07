using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spring pad that bounces the blob away while closed is true.
/// </summary>
public class SpringStuff : MonoBehaviour
{

    public AudioSource aud;
    public int springPower = 4;
    public bool closed = true;

    

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.name == "BouncyGoo")
        {
            if(closed)
            {
                aud.Play();
                // Adds the two local positions before normalizing, so the push direction depends
                // on both placements.
                coll.GetComponent<Rigidbody2D>().AddForce((coll.transform.localPosition + transform.localPosition).normalized * springPower, ForceMode2D.Impulse);
            }
        }
    }
}
