/*
 * On each enable, caches all child particle systems and switches their emission off; one frame
 * later, the coroutine switches emission back on and replays each system, children included.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;
    
    void OnEnable ()
    {
        systems = GetComponentsInChildren<ParticleSystem> ();
        foreach (ParticleSystem ps in systems)
        {
            ps.enableEmission = false;
        }
        StartCoroutine ("WaitFrame");
    }
    
    
    IEnumerator WaitFrame ()
    {
        yield return null;
        foreach (ParticleSystem ps in systems)
        {
            ps.enableEmission = true;
            ps.Play (true);
        }
    }
}
