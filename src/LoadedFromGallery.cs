/*
 * Static flag set through an instance method; its value outlives scene loads.
 */
using UnityEngine;

public class LoadedFromGallery : MonoBehaviour
{
    
    public static bool loadedFromGallery = false;

    public void SetLoadedFromGallery(bool value)
    {
        loadedFromGallery = value;
    }

}
