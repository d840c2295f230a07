/*
 * Draws editor gizmos for this object's 2D colliders on the z = 0 plane. Edge-collider points are
 * joined by yellow lines, and the box collider's bounds get a red outline.
 */
using UnityEngine;

public class ShowColliders : MonoBehaviour {

	void OnDrawGizmos() {

		EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D>();
		BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
		// This local hides the inherited transform property and refers to the same component.
		Transform transform = GetComponent<Transform>();
			
		if (edgeCollider != null) {
			int i = 0;
			// Points are offset by the world position only, so the object's rotation and scale are
			// not applied to the edge lines.
			foreach (Vector2 point in edgeCollider.points) {
				// The last point has no successor, so lines run only from point i to point i + 1;
				// three points give two lines.
				if (i != edgeCollider.points.Length - 1) {
					Vector3 from 	= new Vector3(point.x + transform.position.x, 
					                             point.y + transform.position.y, 
					                             0.0f);
					Vector3 to 		= new Vector3(edgeCollider.points[i + 1].x + transform.position.x, 
					                             edgeCollider.points[i + 1].y + transform.position.y, 
					                             0.0f);
					
					Gizmos.color 	= Color.yellow;
					Gizmos.DrawLine(from, to);
					i++;
				}
			}
		}
		
		if (boxCollider != null) {
			// extents is half the bounds size: bounds 4 units wide give edges at ±2. The box is
			// centred on the transform position.
			Vector3 upperLeftCorner 	= new Vector3(transform.position.x - boxCollider.bounds.extents.x, 
			                                          transform.position.y + boxCollider.bounds.extents.y,
			                                          0.0f);
			
			
			// Only the transform position places the rectangle and bounds.center is not used, so a
			// collider offset does not shift the outline.
			Vector3 lowerLeftCorner 	= new Vector3(transform.position.x - boxCollider.bounds.extents.x, 
			                                          transform.position.y - boxCollider.bounds.extents.y,
			                                          0.0f);
			
			Vector3 lowerRightCorner 	= new Vector3(transform.position.x + boxCollider.bounds.extents.x, 
			                                          transform.position.y - boxCollider.bounds.extents.y,
			                                          0.0f);
			
			Vector3 upperRightCorner 	= new Vector3(transform.position.x + boxCollider.bounds.extents.x, 
			                                          transform.position.y + boxCollider.bounds.extents.y,
			                                          0.0f);
			
			Gizmos.color = Color.red;
			Gizmos.DrawLine(upperLeftCorner, lowerLeftCorner);
			Gizmos.DrawLine(lowerLeftCorner, lowerRightCorner);
			Gizmos.DrawLine(lowerRightCorner, upperRightCorner);
			Gizmos.DrawLine(upperRightCorner, upperLeftCorner);
		}
	}
}
