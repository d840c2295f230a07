/*
 * Holds inspector-assigned references to an animator, world activation and map-centering scripts,
 * a close button, menu sounds and a scroll view.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapOpeningButton : MonoBehaviour
{
    public Animator animator;
    public WorldActivationScript worldActivationScript;
    public AnimateMapToCenter animateMapToCenter;
    public GameObject closeButton;
    public MenuSfxScript menuSfx;
    public ScrollRect scrollRect;

    private void OnEnable()
    {
        
    }
}
