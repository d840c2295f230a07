/*
 * Records which goo is inside this teleport way and asks the parent Teleport to move it; the
 * record is cleared when that goo leaves.
 */
using UnityEngine;

public class TeleportWay : MonoBehaviour
{
    public GameObject target;
    private Teleport _Teleport;

    private void Start()
    {
        _Teleport = GetComponentInParent<Teleport>();
    }

    /// <summary>
    /// Only the four named goos are recorded; any other collider leaves target unchanged.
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
        // If a moved goo lands inside the other way's trigger, its entry calls StartMovement
        // again, and recentlyTransported blocks that call for 2 seconds.
        _Teleport.StartMovement();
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
