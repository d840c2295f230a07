/*
 * Moves this object at a constant velocity each frame, optionally dragging the main camera along,
 * and in looping mode recycles its rendered children into an endless strip. Start records the
 * children that have a Renderer, sorted left to right. Update moves the leftmost one past the
 * rightmost once it is left of the camera and out of view.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
public class ScrollingScript : MonoBehaviour
{
    public Vector2 speed = new Vector2(10, 10);
    public Vector2 direction = new Vector2(-1, 0);
    public bool isLinkedToCamera = false;
    public bool isLooping = false;
    private List<Transform> backgroundPart;

    private void Start()
    {
        if (isLooping) 
        {
            backgroundPart = new List<Transform>();
            
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                
                if (child.GetComponent<Renderer>() != null)
                {
                    backgroundPart.Add(child);
                }
            }

            backgroundPart = backgroundPart.OrderBy(t => t.position.x).ToList();
        }
    }

    private void Update()
    {
        // Per-axis product: speed (10, 10) with direction (-1, 0) gives 10 units per second to the
        // left.
        Vector3 movement = new Vector3(speed.x * direction.x, speed.y * direction.y, 0);
        movement *= Time.deltaTime;
        transform.Translate(movement);
    
        if (isLinkedToCamera)
        {
            Camera.main.transform.Translate(movement);
        }

        if(isLooping)
        {
            Transform firstChild = backgroundPart.FirstOrDefault();

            if(firstChild != null)
            {
                if(firstChild.position.x < Camera.main.transform.position.x)
                {
                if(firstChild.GetComponent<Renderer>().IsVisibleFrom(Camera.main) == false)
                {
                    Transform lastChild = backgroundPart.LastOrDefault();
                    Vector3 lastPosition = lastChild.transform.position;
                    Vector3 lastSize = (lastChild.GetComponent<Renderer>().bounds.max - lastChild.GetComponent<Renderer>().bounds.min);

                    // Places the recycled part one width of the rightmost part beyond that part's
                    // pivot: last at x 20 with width 10 moves it to x 30.
                    firstChild.position = new Vector3(lastPosition.x + lastSize.x, firstChild.position.y,firstChild.position.z);

                   backgroundPart.Remove(firstChild);
                   // Moving it to the end keeps the list ordered left to right for the next frame.
                   backgroundPart.Add(firstChild);
                }}
            }
        }
    }
}
