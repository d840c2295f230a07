/*
 * Sets isShown to false on every active SlotController found in the given puzzle object and its
 * children.
 */
using UnityEngine;

public class DisableSlotControllers : MonoBehaviour {

    public void DisableAll(GameObject puzzle)
    {
        SlotController[] l = puzzle.GetComponentsInChildren<SlotController>();

        foreach (SlotController s in l)
        {
            s.isShown = false;
        }
    }

}
