/*
 * Acts as a TriggerScript2 button whose press counts only after rootsOnButton is purged.
 */
using UnityEngine;

public class Button_Wines : TriggerScript2
{
    public FlameRoots rootsOnButton;
    
    
    protected override void TriggerOn()
    {
        if (rootsOnButton.purged)
        {
            base.TriggerOn();
        }
        
    }
}
