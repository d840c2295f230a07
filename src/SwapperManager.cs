/*
 * Teleports two goos into each other's swapper positions when every swapper holds one, then blocks
 * further swaps for 2 seconds.
 */
using UnityEngine;

public class SwapperManager : MonoBehaviour
{
    public Swapper[] swappers;
    public bool recentlyTransported = false;

    void Start()
    {
    }

    /// <summary>
    /// Returns false at the first swapper with no target; an empty array also gives false, because
    /// can stays false.
    /// </summary>
    private bool CheckIfCanTeleport()
    {
        bool can = false;

        foreach (var contactScript in swappers)
        {
            if (contactScript.target != null)
            {
                can = true;
            }
            else
            {
                return false;
            }
        }

        return can;
    }

    void Cooldown()
    {
        recentlyTransported = false;
    }

    public void StartMovement()
    {
        if (CheckIfCanTeleport() && recentlyTransported == false)
        {
            // Uses the swappers' fixed positions rather than the goos', so the order of the two
            // moves does not matter; only indexes 0 and 1 are moved.
            swappers[0].target.transform.position = swappers[1].transform.position;
            swappers[1].target.transform.position = swappers[0].transform.position;
            recentlyTransported = true;
            Invoke("Cooldown", 2);
        }
    }
}
