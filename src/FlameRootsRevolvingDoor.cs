/*
 * Roots in front of a revolving door that fade away like FlameRoots when fire reaches them, then
 * hand control to any RootDoorButton already held down. The door's back-and-forth jam is stopped,
 * and each held button activates its targets. With returnRoots set they fade back after waitTime,
 * and ReturnRootsforDoor regrows them on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlameRootsRevolvingDoor : FlameBushScript
{

    public float waitTime = 4.0f;
    public bool returnRoots;
    public bool purged;
    private SpriteRenderer _renderer;
    private Color tempColor;
    public FreeTurningRevolverRoots revolvingDoor;
    public  RootDoorButton[] buttons;

    protected override void Start()
    {
        base.Start();
        _renderer = GetComponent<SpriteRenderer>();
    }

    protected override IEnumerator BurnTimer()
    {
        yield return new WaitForSeconds(burnTime);
       
    }

    protected override void EnteredFire(int id)
    {
        StartCoroutine("LeaveRoots");
        
    }

    private IEnumerator LeaveRoots()
    {
        purged = true;
        while (_renderer.color.a > 0)
        {
            yield return new WaitForSeconds(0.1f);
            _renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b,  _renderer.color.a - 0.1f);
        }

        // A button pressed while the roots stood has jammed the door, so that routine is stopped
        // and the door's counts are cleared before the buttons take over.
        if (System.Array.Exists(buttons, element => element.IsActive))
        {
            revolvingDoor.StopCoroutine();
        }
        foreach (var element in buttons)
        {
           
            if (element.IsActive)
            {
                element.ActiveItems();

            }
            
        }
        if (returnRoots)
        {
            yield return new WaitForSeconds(waitTime);
            StartCoroutine("ReturnRoots");
        }
        
    }

    protected override void LeftFire(int id)
    {
    }

    public void ReturnRootsforDoor()
    {
        StartCoroutine("ReturnRoots");
    }
    
    private IEnumerator ReturnRoots()
    {
        // Cleared as regrowth starts, so presses from now on jam the door again.
        purged = false;
        while ( _renderer.color.a < 1)
        {
            yield return new WaitForSeconds(0.1f);
            _renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b,  _renderer.color.a + 0.1f);
        }
    }

}
