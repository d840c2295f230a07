using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both callbacks are empty, so this component currently has no effect.
/// </summary>
public class unlockmaps : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
