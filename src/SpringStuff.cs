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
                // Pushes along the difference of the two local positions, away from the spring.
                coll.GetComponent<Rigidbody2D>().AddForce((coll.transform.localPosition - transform.localPosition).normalized * springPower, ForceMode2D.Impulse);
            }
        }
    }
}
