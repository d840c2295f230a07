/*
 * Records BouncyGoo's local position on entry; JumpBoyncy subtracts it to get the jump direction.
 */
using UnityEngine;

public class RunBoyncy : MonoBehaviour
{
    public Vector3 startPosition;
    
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "BouncyGoo")
        {
            startPosition = coll.transform.localPosition;
        }
    }
}
