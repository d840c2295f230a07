using UnityEngine;

/// <summary>
/// Pins the spring joint's connected anchor to this object's starting world position, so the spring
/// pulls back toward where the object was placed.
/// </summary>
public class SpringCenterScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        SpringJoint2D tailJoint = GetComponent<SpringJoint2D>();
        if (tailJoint != null)
        {
            // With no connected body the anchor is read in world space, so the position is copied
            // once at start and later movement of this object does not shift it.
            tailJoint.connectedAnchor = new Vector2(transform.position.x, transform.position.y);
        }
    }
}
