/*
 * Roots that burn away when fire reaches them: entering fire marks them purged and fades the
 * sprite out. With returnRoots set they fade back after waitTime, and ReturnRootsforDoor starts
 * the same regrowth on request. Buttons read purged to decide whether a press counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlameRoots : FlameBushScript
{

    public float waitTime = 4.0f;
    public bool returnRoots;
    public bool purged;
    private SpriteRenderer _renderer;
    private Color tempColor;

    protected override void Start()
    {
        base.Start();
        _renderer = GetComponent<SpriteRenderer>();
    }

    protected override IEnumerator BurnTimer()
    {
        // Only waits burnTime; nothing follows the wait.
        yield return new WaitForSeconds(burnTime);
       
    }

    protected override void EnteredFire(int id)
    {
        StartCoroutine("LeaveRoots");
        
    }

    private IEnumerator LeaveRoots()
    {
        // Set before the fade starts, so a button treats the roots as gone from the start of
        // burning.
        purged = true;
        while (_renderer.color.a > 0)
        {
            yield return new WaitForSeconds(0.1f);
            // Alpha drops by 0.1 every 0.1 s, so a fully opaque sprite fades out in about ten
            // steps, roughly one second.
            _renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b,  _renderer.color.a - 0.1f);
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
        purged = false;
        while ( _renderer.color.a < 1)
        {
            yield return new WaitForSeconds(0.1f);
            _renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b,  _renderer.color.a + 0.1f);
        }
    }

}
