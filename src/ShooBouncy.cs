/*
 * Keeps pushing BouncyGoo while it stays in the trigger. After 0.2 s, a continuous force of
 * jumpPower times forceModifier, 0.5 × 4 = 2 by default, acts along the sibling JumpBoyncy's
 * direction.
 */
using UnityEngine;

public class ShooBouncy : MonoBehaviour
{
    public float forceModifier = 4;
    private JumpBoyncy jumpBouncy;

    
    private bool _hasStayed;
    private float _startTime;
    
    // Start is called before the first frame update
    void Start()
    {
        jumpBouncy = GetComponent<JumpBoyncy>();
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            if (!_hasStayed)
            {
                _hasStayed = true;
                _startTime = Time.time;
            }

            if (Time.time - _startTime > .2f)
            {
                coll.GetComponent<Rigidbody2D>().AddForce(jumpBouncy.Dir.normalized * jumpBouncy.jumpPower * forceModifier);
            }

            
        }
        
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        // Any collider leaving resets the timer.
        _hasStayed = false;
    }

    
}
