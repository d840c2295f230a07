/*
 * Gives BouncyGoo an impulse of power against JumpBoyncy's recorded jump direction when it enters
 * the trigger.
 */
using UnityEngine;

public class BouncingDoor : MonoBehaviour
{
    public JumpBoyncy jumpBoyncy;
    public GameObject bouncyGoo;
    private Rigidbody2D _boyncyBody;
    public int power = -8;

    void Start()
    {
        _boyncyBody = bouncyGoo.GetComponent<Rigidbody2D>();

    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            // The default power of -8 cancels the -1, so a Dir of (3,4,0) gives an impulse of
            // (4.8,6.4) along the jump.
            _boyncyBody.AddForce(-1f * jumpBoyncy.Dir.normalized * power, ForceMode2D.Impulse);
            Debug.Log(-1f * jumpBoyncy.Dir.normalized * power);
        }
    }
}
