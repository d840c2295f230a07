/*
 * Carries two goos around a carousel to swap their places. When both swappers hold a target and no
 * cooldown is running, StartMovement parents both goos to caruselPivot and sets _startMove.
 * FixedUpdate then turns the pivot 4 degrees per physics step until 45 steps have passed, and
 * hands the goos back to GooParent. A 2 second cooldown blocks new starts.
 */
using UnityEngine;

public class MechanicalSwapperManager : MonoBehaviour
{
    public MechanicalSwapper[] swappers;
    public bool recentlyTransported = false;
    public Transform caruselPivot;
    public Transform GooParent;

    private bool _startMove = false;
    private int rotationSteps;
    /// <summary>
    /// Holds the goos being carried, in the same order as swappers; its fixed size of 2 means
    /// swappers needs at least two entries.
    /// </summary>
    private GameObject[] currentGoons = new GameObject[2];

    private void FixedUpdate()
    {
        if (_startMove)
        {
            caruselPivot.Rotate(new Vector3(   0 ,0 ,4 ));
            rotationSteps++;
            // 45 steps of 4 degrees is 180 degrees, a half turn that puts each goo where the other
            // one was.
            if (rotationSteps == 45)
            {
                _startMove = false;
                for (int i = 0; i < currentGoons.Length; i++)
                {
                    currentGoons[i].transform.SetParent(GooParent);
                }
                rotationSteps = 0;
            }
        }
    }

    void Update()
    {

    }

    private bool CheckIfCanTeleport()
    {
        // Only the first two swappers are checked.
        if (swappers[0].target != null && swappers[1].target != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Cooldown()
    {
        recentlyTransported = false;
    }

    public void StartMovement()
    {
        if (CheckIfCanTeleport() && recentlyTransported == false)
        {
            for (int i = 0; i < currentGoons.Length; i++)
            {
                currentGoons[i] = swappers[i].target; 
            }

            foreach (var swapper in swappers)
            {
                swapper.target.transform.SetParent(caruselPivot);
            }
            _startMove = true;
            recentlyTransported = true;
            // Cooldown is invoked by its name as a string, so renaming the method stops the
            // cooldown from ever ending.
            Invoke("Cooldown", 2);
        }
    }
}
