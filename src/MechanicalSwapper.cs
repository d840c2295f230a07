/*
 * Records which goo is inside this trigger and asks the parent MechanicalSwapperManager to start
 * the carousel; the record is cleared when that same goo leaves.
 */
using UnityEngine;

public class MechanicalSwapper : MonoBehaviour
{
    public GameObject target;
    private MechanicalSwapperManager _swapperManager;

    private void Start()
    {
        // A MechanicalSwapperManager must exist on this object or an ancestor, because
        // OnTriggerEnter2D calls it without a check.
        _swapperManager = GetComponentInParent<MechanicalSwapperManager>();
    }

    /// <summary>
    /// Only objects named exactly one of the four goo names are recorded; any other collider leaves
    /// target as it was.
    /// </summary>
    void SetTarget(Collider2D coll)
    {
        if (coll.gameObject.name == "BouncyGoo")
        {
            target = coll.gameObject;
        }
        else if (coll.gameObject.name == "GooeyGoo")
        {
            target = coll.gameObject;
        }
        else if (coll.gameObject.name == "StickyGoo")
        {
            target = coll.gameObject;
        }
        else if (coll.gameObject.name == "SturdyGoo")
        {
            target = coll.gameObject;
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        SetTarget(coll);
        // Called on every entry, goo or not; the manager's own checks decide whether anything
        // moves.
        _swapperManager.StartMovement();
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        // Only the recorded goo leaving clears target.
        if (coll.gameObject == target)
        {
            target = null;
        }
    } 

}
