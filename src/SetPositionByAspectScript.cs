using UnityEngine;

/// <summary>
/// Snaps x to 2.7 units left of the screen's right edge and keeps y and z. An edge at x 8 gives x
/// 5.3.
/// </summary>
public class SetPositionByAspectScript : MonoBehaviour 
{
    //variables
    //--private
    private Camera cam;

	//methods
	//--unity
	void Start () 
	{
        //store some variables
        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        //Set the GameObject's coordinates to the right edge of the screen at half its height
        Vector3 screenPosition = new Vector3(cam.pixelWidth, cam.pixelHeight / 2f, -30);
        //convert the screen position to world position
        Vector3 worldPosition = cam.ScreenToWorldPoint(screenPosition);
        //offset the position if need be, for instance to consider your Target Aspect.

        Vector3 computedPosition = new Vector3(worldPosition.x - 2.7f, transform.position.y, transform.position.z);
        //Set your game objects transform to the computed position.
        transform.position = computedPosition;
	}
}
