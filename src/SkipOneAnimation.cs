using UnityEngine;

/// <summary>
/// Fetches the Animator and CutSceneEndScript on Start.
/// </summary>
public class SkipOneAnimation : MonoBehaviour
{
    private Animator anim;
    public string lastAnimationName;
    private CutSceneEndScript endScript;
    // Start is called before the first frame update
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        endScript = gameObject.GetComponent<CutSceneEndScript>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Looks up the child SpriteRenderer and TextMesh but does nothing with either.
    /// </summary>
    void OnEnable()
    {

       var sr = GetComponentInChildren<SpriteRenderer>();
        if (sr)
        {
        }
        var txt = GetComponentInChildren<TextMesh>();
        if (txt)
        {
        }
        

    }
}
