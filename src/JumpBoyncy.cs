/*
 * Launches BouncyGoo when it enters the trigger. The jump direction is its entry position minus
 * the start position RunBoyncy recorded. The goo is released from touch, enlarged and given an
 * impulse of jumpPower along that direction, and leaving restores its scale. Dir exposes the
 * direction to other scripts.
 */
using UnityEngine;

public class JumpBoyncy : MonoBehaviour
{
    public RunBoyncy runBouncy;
    private Vector3 _startPosition;
    private Rigidbody2D _boyncyBody;

    private Vector3 dir;

    private bool _hasCollided;

    public Vector3 newScale = new Vector3(1.2f, 1.2f, 1f);
    public Vector3 originalScale = new Vector3(1f, 1f, 1f);

    public ParticleSystem jumpPoof;

    public Vector3 Dir
    {
        get { return dir; }
    }

    public float jumpPower = 0.5f;


    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            if (!_hasCollided)
            {
                _hasCollided = true;
                coll.GetComponentInChildren<TouchHandleScript>().AbandonTouch();
                _startPosition = coll.transform.localPosition;
                // Example: a start of (0,0,0) and an entry of (3,4,0) give dir (3,4,0); normalized
                // to (0.6,0.8) and multiplied by 0.5, that is an impulse of (0.3,0.4).
                dir = _startPosition - runBouncy.startPosition;
                jumpPoof.transform.position = coll.transform.position;
                jumpPoof.Play();
                coll.transform.localScale = newScale;
                coll.GetComponent<Rigidbody2D>().AddForce(dir.normalized * jumpPower, ForceMode2D.Impulse);
            }
            
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            coll.transform.localScale = originalScale;
            jumpPoof.transform.position = coll.transform.position;
            jumpPoof.Play();
            _hasCollided = false;
        }
    }
}
