/*
 * Moves goos between two teleport ways. Unlike SwapperManager, only one way needs to be occupied:
 * each goo present is moved to the other way's position. A 2 second cooldown follows each move.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public TeleportWay[] teleportWays;

    public bool recentlyTransported = false;
    
    void Start()
    {
    }

    /// <summary>
    /// True if any way has a target; an empty array gives false.
    /// </summary>
    private bool CheckIfCanTeleport()
    {
        bool can = false;

        foreach (var contactScript in teleportWays)
        {
            if (contactScript.target != null)
            {
                can = true;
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
            // Each side is handled on its own; if only way 0 holds a goo, that goo moves to way 1
            // and nothing moves back.
            if (teleportWays[0].target != null)
            {
                teleportWays[0].target.transform.position = teleportWays[1].transform.position;
            }

            if (teleportWays[1].target != null)
            {
                teleportWays[1].target.transform.position = teleportWays[0].transform.position;
            }
            recentlyTransported = true;
            // Cooldown is invoked by name after 2 seconds.
            Invoke("Cooldown", 2);
        }
    }
}
