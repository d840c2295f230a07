/*
 * Records which goo is inside this trigger and asks the parent SwapperManager to swap; the record
 * is cleared when that goo leaves.
 */
using UnityEngine;

public class Swapper : MonoBehaviour
{
    public GameObject target;
    private SwapperManager _swapperManager;

    private void Start()
    {
        _swapperManager = GetComponentInParent<SwapperManager>();
    }

    /// <summary>
    /// Only the four named goos are recorded; any other collider leaves target as it was.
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
        // Called on every entry; the manager only swaps once every swapper has a target.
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
