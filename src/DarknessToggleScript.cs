/*
 * Clicking this object switches the scene's ambient light between black and white.
 */
using UnityEngine;

public class DarknessToggleScript : MonoBehaviour {
	bool lightsOff = false;
	// Use this for initialization
	void Start () {
	    // Any starting ambient colour other than pure white counts as lights off, so the first
	    // click turns them on.
	    if (RenderSettings.ambientLight != Color.white)
	    {
	        lightsOff = true;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LightsOut() {
		RenderSettings.ambientLight = Color.black;
		lightsOff = true;
	}

	void LightsIn() {
		RenderSettings.ambientLight = Color.white;
		lightsOff = false;
	}

    void OnMouseDown()
    {
        if (lightsOff)
        {
            LightsIn();
        }
        else
        {
            LightsOut();
        }
    }
}
