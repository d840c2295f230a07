/*
 * When BouncyGoo collides, bursts leafAmount leaf particles and deactivates itself, so this
 * happens once.
 */
using UnityEngine;

public class LeavesOnButton : MonoBehaviour
{
    public ParticleSystem leaves;
    public int leafAmount = 60;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.name.Equals("BouncyGoo"))
        {
            leaves.Emit(leafAmount);
            gameObject.SetActive(false);
        }
    }
}
