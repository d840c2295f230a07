/*
 * While the bonfire is lit, the light's intensity rises and falls between min and max by 0.05 per
 * physics step; when it is unlit, the light is turned off.
 */
using UnityEngine;

public class LerpLight : MonoBehaviour
{
    public float min;
    public float max;

    public Light myLight;
    public FlameBonfireScript flameScript;

    bool _goUp = true;

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        if (flameScript.IsLit)
        {
            myLight.enabled = true;
            // The direction flips only after a bound is passed, so intensity overshoots by up to
            // one step. With max 2, an intensity of 2.0 is not above max, so it rises to about
            // 2.05 and then turns. At a 0.02 s fixed step this is 2.5 units a second.
            if (myLight.intensity > max)
            {
                _goUp = false;
            }
            else if (myLight.intensity < min)
            {
                _goUp = true;
            }

            if (_goUp)
            {
                myLight.intensity += 0.05f;
            }
            else
            {
                myLight.intensity -= 0.05f;
            }
        }
        else
        {
            myLight.enabled = false;
        }
    }
}
