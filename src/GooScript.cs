/*
 * Builds and animates a soft blob: a ring of n wall objects, each with a WallScript and joints, is
 * placed around a center body and linked to it and to its neighbours, and a fan mesh is stretched
 * over the ring. CreateGoo runs once: it either generates the walls or adopts existing child
 * walls, then snapshots their order. Each Update sorts the walls by angle. When two opposite walls
 * come closer than 0.9, FixShape resets the shape; otherwise RecalculatePoints and CreateUV
 * rebuild the mesh. The wall list, the gooForm radii and previousborderPoints carry state between
 * these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GooScript : MonoBehaviour
{
	public GameObject wall;
	public int n = 32;
	public float size = 1f;

	public float borderSize = 0.1f;

	public float fixLimit = 1f;

	public bool createWall = true;

	public bool isIdle = true;

	public bool smoothOut = true;

	/// <summary>
	/// Single-slot buffer reused by every linecast, so only one hit per cast is ever read.
	/// </summary>
	private RaycastHit2D[] hits = new RaycastHit2D[1];

	private Vector3 pr0 = new Vector3();
	private Vector3 pr1 = new Vector3();
	private Vector3 pr2 = new Vector3();
	private Vector3 pr3 = new Vector3();

	public bool freeGooFromWall = true;
	public bool reconnectJoints;

	public MeshFilter meshFilter;
	public MeshFilter shadow;
	public float uvRotation;

	/// <summary>
	/// Outline radius per angle step; entry k belongs to angle 2πk/n, as filled by CreateForm.
	/// </summary>
	private float[] gooForm;
	private CenterScript[] centers;

	private Collider2D formCollider;
    private Vector3[] borderPoints;
    /// <summary>
    /// Last frame's vertex x and y, used to damp vertex motion when smoothOut is on.
    /// </summary>
    private Vector3[] previousborderPoints;
    private List<WallScript> borderTransforms;
    private Joint2D[] innerJoints;
    private int[] triangles;

	private Vector2[] uv;

	private Vector3 deltaPositionVector = new Vector3();

	private GameObject next, outerNext;

	/// <summary>
	/// Walls in creation order; FixShape restores this order after Update has re-sorted the live
	/// list.
	/// </summary>
	private List<WallScript> originalBorderTransforms;

	void Awake()
	{
		if (createWall)
		{
			CreateGoo();
		}
	}

	/// <summary>
	/// Needs meshFilter to hold a mesh, because its vertex and triangle arrays become the buffers
	/// that RecalculatePoints and GenerateTriangles overwrite; with n walls the mesh needs at least
	/// 6 + 4n vertices.
	/// </summary>
	public void CreateGoo()
	{
	    if (meshFilter.mesh)
	    {
	        borderPoints = meshFilter.mesh.vertices;
	        triangles = meshFilter.mesh.triangles;
	    }
		
		if (uv == null)
		{
			uv = new Vector2[borderPoints.Length];
		}
		if (borderTransforms == null)
		{
			borderTransforms = new List<WallScript>(new WallScript[n]);
		}
		if (innerJoints == null)
		{
			innerJoints = new Joint2D[n];
		}

		// Seeds the damping history at 1.5 times the mesh outline, so with smoothOut the blob
		// eases in from a larger shape.
		previousborderPoints = new Vector3[borderPoints.Length];
		for (int i = 0; i < borderPoints.Length; i++)
		{
			previousborderPoints[i].x = borderPoints[i].x*1.5f;
			previousborderPoints[i].y = borderPoints[i].y*1.5f;
		}

		centers = transform.GetComponentsInChildren<CenterScript>();

		WallScript[] goowalls = FindGooWalls();
		// Walls are only generated when fewer than n child WallScripts exist; otherwise the
		// existing walls are kept and only the form radii are measured.
		if (goowalls.Length < n)
		{
			GenerateGooGeometry();
		}
		else
		{
			borderTransforms = goowalls.ToList();
			CreateForm();
		}

		originalBorderTransforms = borderTransforms.ToList();

		formCollider = (Collider2D)transform.Find("FormCollider").GetComponent(typeof(Collider2D));
		formCollider.enabled = false;
	}

	/// <summary>
	/// Ignores pos and returns the first CenterScript found among the children.
	/// </summary>
	private CenterScript ClosestCenter(Vector2 pos)
	{
		return centers[0];
	}

	public bool HasBeenGenerated()
	{
		return borderTransforms != null;
	}

	public void DeleteClones()
	{
		for (int i = 1; i < this.borderTransforms.Count; i++)
		{
			GameObject.DestroyImmediate(this.borderTransforms[i].gameObject);
		}
	}

	private WallScript[] FindGooWalls()
	{
		return gameObject.GetComponentsInChildren<WallScript>();
	}

	/// <summary>
	/// Linecasts on FormLayer from a point 4·size away back to this object's position, once for
	/// each of n angles, and records the hit distance, or 1 when nothing is hit. The angle is
	/// advanced before use and stored at index i+1, so with n = 32 the step i = 31 uses 2π and
	/// lands in gooForm[0]. The layer is reset to 0 afterwards so later casts miss the collider.
	/// </summary>
	private void CreateForm()
	{
		formCollider = (Collider2D)transform.Find("FormCollider").GetComponent(typeof(Collider2D));
		formCollider.enabled = true;

		formCollider.gameObject.layer = LayerMask.NameToLayer("FormLayer");
		gooForm = new float[n];
		float rot = 0f;

		for (int i = 0; i < n; i++)
		{
			rot += 2 * Mathf.PI/n;

			Vector2 target = new Vector2(transform.position.x + Mathf.Sin(rot) * size * 4f, transform.position.y + Mathf.Cos(rot) * size * 4f);
			
			int hitCount = Physics2D.LinecastNonAlloc(target, transform.position, hits, 1 << LayerMask.NameToLayer("FormLayer"));
			if (hitCount > 0)
			{
				gooForm[mod(i + 1, n)] = Vector2.Distance(hits[0].point, transform.position);
			}
			else
			{
				gooForm[mod(i + 1, n)] = 1f;
			}
		}

		formCollider.gameObject.layer = 0;
	}

	/// <summary>
	/// Fills the triangles field in place as a fan around vertex 0: k = 0..2 gives (0, 2, 3) and k
	/// = 3..5 gives (0, 3, 4). The final index is then set to 2 so the last triangle wraps back to
	/// the start.
	/// </summary>
	private int[] GenerateTriangles(int[] trianges)
	{
		int k = 0; //goo index 
		int bodyVertIdx = 1; //wall bodies index

		k = 0;
		for (; k < triangles.Length; k++)
		{
			if (k % 3 == 0)
			{
				bodyVertIdx++;
				triangles[k] = 0;
			}
			else if (k % 3 == 1)
			{
				triangles[k] = bodyVertIdx;
			}
			else if (k % 3 == 2)
			{
				triangles[k] = bodyVertIdx + 1;
			}
		}

		//First triangle needs some fixing
		triangles[triangles.Length-1] = 2;

		return trianges;
	}

	/// <summary>
	/// The connected body is always set; the rest distance is only written when the runtime type is
	/// exactly SpringJoint2D or DistanceJoint2D.
	/// </summary>
	private void SetJoint2D(Joint2D joint, Rigidbody2D rigidbody2D, float distance)
	{
		joint.connectedBody = rigidbody2D;

		if (joint.GetType().Equals(typeof(SpringJoint2D)))
		{
			((SpringJoint2D)joint).distance = distance;
		}
		else if (joint.GetType().Equals(typeof(DistanceJoint2D)))
		{
			((DistanceJoint2D)joint).distance = distance;
		}
	}

	public void GenerateGooGeometry()
	{
		// The template is briefly activated so the first copy starts active, then deactivated
		// again, which is why later copies are activated explicitly.
		wall.SetActive(true);

		GameObject lastWall = Instantiate(wall);

		wall.SetActive(false);
        
		lastWall.transform.parent = transform;

	    CreateForm();
        
		SetPosition(0f, 0, size, lastWall.transform);
		borderTransforms[0] = lastWall.transform.GetComponent<WallScript>();
		// The wall collider radius becomes the outward padding that RecalculatePoints adds to each
		// vertex.
		borderSize = wall.transform.GetComponent<CircleCollider2D>().radius;

		GameObject current;
		Joint2D[] jnt;

		float rad, add = (UnityEngine.Random.value * 0.35f);
		float target = 0;

		int l = 1;
		int m = 1;
		Transform center = null;
		for (m = 1; m < n; m++)
		{
			rad = 2 * Mathf.PI / n * m;

			if (!borderTransforms[m])
			{
				next = Instantiate(wall);
				next.gameObject.SetActive(true);
				next.transform.parent = transform;
				borderTransforms[m] = next.transform.GetComponent<WallScript>();
			}
			else
			{
				next = borderTransforms[m].gameObject;
			}

			center = ClosestCenter(next.transform.position).transform;
			SetPosition(rad, m, size, next.transform);
			target = (Vector2.Distance(wall.transform.position, center.position) * size + gooForm[mod(m, n)]);
			
			// Joint roles follow their order on the wall: 0 ties to the center, 1 to the previous
			// wall, 2 to the previous wall at 1.2 times that distance, and 3 to borderTransforms[m
			// - 1]. Rest lengths are the distances at placement, and at least two joints must
			// exist.
			jnt = next.GetComponents<Joint2D>();
			SetJoint2D(jnt[0], center.GetComponent<Rigidbody2D>(), Vector2.Distance(next.transform.position, center.position));
			SetJoint2D(jnt[1], lastWall.GetComponent<Rigidbody2D>(), Vector2.Distance(next.transform.position, lastWall.transform.position));
			innerJoints[m] = jnt[0];

			if (jnt.Length > 2)
				SetJoint2D(jnt[2], lastWall.GetComponent<Rigidbody2D>(), Vector2.Distance(next.transform.position, lastWall.transform.position)*1.2f);

			if (jnt.Length > 3)
				SetJoint2D(jnt[3], borderTransforms[m - 1].GetComponent<Rigidbody2D>(), Vector2.Distance(borderTransforms[m - 1].transform.position, next.transform.position));

			lastWall = next;
			l += 3;
		}

		//first
		target = (Vector2.Distance(borderTransforms[0].transform.position, center.position) * size + gooForm[mod(m, n)]);

		jnt = borderTransforms[0].GetComponents<Joint2D>();
		SetJoint2D(jnt[0], center.GetComponent<Rigidbody2D>(), Vector2.Distance(borderTransforms[0].transform.position, center.position));
		SetJoint2D(jnt[1], lastWall.GetComponent<Rigidbody2D>(), Vector2.Distance(borderTransforms[0].transform.position, lastWall.transform.position));

		if (jnt.Length > 2)
			SetJoint2D(jnt[2], lastWall.GetComponent<Rigidbody2D>(), Vector2.Distance(borderTransforms[0].transform.position, lastWall.transform.position)*2);

		if (jnt.Length>3)
			SetJoint2D(jnt[3], borderTransforms[m - 1].GetComponent<Rigidbody2D>(), Vector2.Distance(borderTransforms[0].transform.position, lastWall.transform.position));

		GenerateTriangles(triangles);
		CreateUV();
		GenerateMesh();
	}

	private void GenerateMesh()
	{
		Mesh mesh = new Mesh();
		mesh.name = "Blob";
		mesh.vertices = borderPoints;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		if (meshFilter == null)
		{
			meshFilter = (MeshFilter)transform.Find("Mesh").gameObject.AddComponent(typeof(MeshFilter));
		}
		meshFilter.mesh = mesh;
	}

	private Vector2 Rotate(Vector2 input, float angle)
	{
		return Quaternion.Euler(0, 0, angle) * input;
	}

	/// <summary>
	/// Gives each vertex the unit direction of its position as its UV; uv[0] is left untouched, and
	/// the loop stops at the first vertex lying exactly at the origin.
	/// </summary>
	private Vector2[] CreateUV()
	{
		for (int i = 1; i < uv.Length; i++)
		{
			if (borderPoints[i] == Vector3.zero)
				break;

			uv[i] = borderPoints[i].normalized;
		}

		return uv;
	}

	/// <summary>
	/// Places t at angle rad, measured clockwise from +y, at distance size·gooForm[k], keeping this
	/// object's z.
	/// </summary>
	private void SetPosition(float rad, int k, float size, Transform t)
	{
		float target = size * gooForm[k];
		t.position = new Vector3(transform.position.x + Mathf.Sin(rad) * target, transform.position.y + Mathf.Cos(rad) * target, transform.position.z);
	}

	private void SetPositionLerp(float rad, int k, float size, Transform from)
	{
		float target = size * gooForm[k];
		Vector3 goal = new Vector3(transform.position.x + Mathf.Sin(rad) * target, transform.position.y + Mathf.Cos(rad) * target, transform.position.z);
		from.position = Vector3.Lerp(from.position, goal, 0.2f);
	}

	/// <summary>
	/// Modular operation behaving erlang like way (no negative return)
	/// </summary>
	/// <param name="x">divided number</param>
	/// <param name="m">divider</param>
	/// <returns>remainder</returns>
	private int mod(int x, int m)
	{
		if (m == 0)
			return 0;

		// Adding m before the second modulo keeps the result non-negative: mod(-1, 32) = (-1 + 32)
		// % 32 = 31.
		return (x%m + m)%m;
	}

	/// <summary>
	/// Points the second joint of every wall at the next wall in the current list order, which
	/// after Update's sort is the next wall by angle.
	/// </summary>
	private void ReconnectJoints()
	{
		int length = borderTransforms.Count;

		for (int i = 0; i < length; i++)
		{
			WallScript ws = borderTransforms[i];
			if (ws.joints.Count() > 1 && ws.joints[1])
				ws.joints[1].connectedBody = borderTransforms[mod(i + 1, length)].GetComponent<Rigidbody2D>();
		}
	}

	/// <summary>
	/// Writes four vertices per ring segment from index 1, with vertex 0 as the center at z -0.7.
	/// Starting at -1 gives length + 1 segments, so the segment from the last wall to wall 0 is
	/// written at both ends, closing the seam; with 32 walls indices 1..132 are filled. Each point
	/// grows by borderSize times itself: (1, 0) with 0.1 becomes (1.1, 0).
	/// </summary>
	private Vector3[] RecalculatePoints()
	{
		borderPoints[0] = Vector3.zero;
		borderPoints[0].z = -0.7f;

		int verts = 1;
		int length = borderTransforms.Count;
		// Slot just past the last written vertex, seeded with last frame's vertex 2 so the
		// smoothing passes have a neighbour beyond both ends.
		int idx = 5 + 4 * length;
		borderPoints[idx] = borderPoints[2];

		for (int i = -1; i < length; i++)
		{
			Vector3 curr = borderTransforms[mod(i, length)].transform.localPosition;
			Vector3 prev = borderTransforms[mod(i-1, length)].transform.localPosition;
			Vector3 next = borderTransforms[mod(i+1, length)].transform.localPosition;
			Vector3 next2 = borderTransforms[mod(i+2, length)].transform.localPosition;

			pr0.x = previousborderPoints[verts].x;
			pr0.y = previousborderPoints[verts].y;

			pr1.x = previousborderPoints[verts + 1].x;
			pr1.y = previousborderPoints[verts + 1].y;

			pr2.x = previousborderPoints[verts + 2].x;
			pr2.y = previousborderPoints[verts + 2].y;

			pr3.x = previousborderPoints[verts + 3].x;
			pr3.y = previousborderPoints[verts + 3].y;
			if (smoothOut)
			{
				borderPoints[verts] = curr;
				borderPoints[verts] += (borderPoints[verts]) * borderSize;
				borderPoints[verts].z = 0;
				// Each point moves only 35% of the way from last frame's position, damping jitter;
				// Slerp bends the in-between points along an arc around the center.
				borderPoints[verts] = Vector3.Lerp(pr0, borderPoints[verts], 0.35f);

				borderPoints[verts + 1] = Vector3.Slerp(curr, next, 0.34f);
				borderPoints[verts + 1] += (borderPoints[verts + 1]) * borderSize;
				borderPoints[verts + 1].z = 0;
				borderPoints[verts + 1] = Vector3.Lerp(pr1, borderPoints[verts + 1], 0.35f);

				borderPoints[verts + 2] = Vector3.Slerp(curr, next, 0.67f);
				borderPoints[verts + 2] += (borderPoints[verts + 2]) * borderSize;
				borderPoints[verts + 2].z = 0;
				borderPoints[verts + 2] = Vector3.Lerp(pr2, borderPoints[verts + 2], 0.35f);

				borderPoints[verts + 3] = next;
				borderPoints[verts + 3] += (borderPoints[verts + 3]) * borderSize;
				borderPoints[verts + 3].z = 0;
				borderPoints[verts + 3] = Vector3.Lerp(pr3, borderPoints[verts + 3], 0.35f);

				// Replaces each point with the spherical midpoint of its neighbours, in order, so
				// each step already sees the smoothed earlier point. At the first segment the left
				// neighbour would be the center, so the sentinel at idx is used instead.
				if (verts != 1)
					borderPoints[verts] = Vector3.Slerp(borderPoints[verts - 1], borderPoints[verts + 1], 0.5f);
				else
					borderPoints[verts] = Vector3.Slerp(borderPoints[idx], borderPoints[verts+1], 0.5f);
				borderPoints[verts + 1] = Vector3.Slerp(borderPoints[verts], borderPoints[verts + 2], 0.5f);
				borderPoints[verts + 2] = Vector3.Slerp(borderPoints[verts + 1], borderPoints[verts + 3], 0.5f);
				borderPoints[verts + 3] = Vector3.Slerp(borderPoints[verts + 2], borderPoints[verts + 4], 0.5f);
			}
			else
			{
				borderPoints[verts] = curr;
				borderPoints[verts] += (borderPoints[verts]) * borderSize;
				borderPoints[verts].z = 0;

				borderPoints[verts + 1] = Vector3.Lerp(curr, next, 0.33f);
				borderPoints[verts + 1] += (borderPoints[verts + 1]) * borderSize;
				borderPoints[verts + 1].z = 0;

				borderPoints[verts + 2] = Vector3.Lerp(curr, next, 0.66f);
				borderPoints[verts + 2] += (borderPoints[verts + 2]) * borderSize;
				borderPoints[verts + 2].z = 0;

				borderPoints[verts + 3] = next;
				borderPoints[verts + 3] += (borderPoints[verts + 3]) * borderSize;
				borderPoints[verts + 3].z = 0;
			}

			// History is stored in both modes, so toggling smoothOut does not make the vertices
			// jump.
			previousborderPoints[verts].x = borderPoints[verts].x;
			previousborderPoints[verts].y = borderPoints[verts].y;

			previousborderPoints[verts + 1].x = borderPoints[verts + 1].x;
			previousborderPoints[verts + 1].y = borderPoints[verts + 1].y;

			previousborderPoints[verts + 2].x = borderPoints[verts + 2].x;
			previousborderPoints[verts + 2].y = borderPoints[verts + 2].y;

			previousborderPoints[verts + 3].x = borderPoints[verts + 3].x;
			previousborderPoints[verts + 3].y = borderPoints[verts + 3].y;
			verts += 4;
		}

		return borderPoints;
	}

	/// <summary>
	/// Restores creation order, puts wall j back at angle 2πj/n on the measured form, then pulls
	/// walls out of solid colliders.
	/// </summary>
	private void FixShape()
	{
		borderTransforms = originalBorderTransforms.ToList();

		float rot = 0f;
		for (int j = 0; j < borderTransforms.Count; j++)
		{
			SetPosition(rot, j, size, borderTransforms[j].transform);
			rot += 2 * Mathf.PI / n;
		}

		FreeGooFromWall();
	}

	private void FreeGooFromWall()
	{
		float rot = 0f;
		for (int j = 0; j < borderTransforms.Count; j++)
		{
			rot += 2 * Mathf.PI / n;
			// If the segment from the center to a wall crosses a non-trigger collider on the Wall
			// layer, the wall is moved onto that hit point.
			int wallsHit = Physics2D.LinecastNonAlloc(ClosestCenter(borderTransforms[j].transform.position).transform.position, borderTransforms[j].transform.position, hits, 1 << LayerMask.NameToLayer("Wall"));
			if (wallsHit > 0)
			{
				RaycastHit2D hit = hits[0];
				if (!hit.collider.isTrigger)
					borderTransforms[j].transform.position = new Vector3(hit.point.x, hit.point.y, transform.position.z);
			}
		}
	}

	/// <summary>
	/// Negated atan2, so angles grow clockwise: left just above the x axis gives about -π, the top
	/// -π/2, the right 0.
	/// </summary>
	private static float phi(Vector3 t)
	{
		return -Mathf.Atan2(t.y, t.x);
	}

	private static int SortByPhi(WallScript o1, WallScript o2)
	{
		if (phi(o1.transform.localPosition) < phi(o2.transform.localPosition)) return -1;
		return 1;
	}

	void Update()
	{
		if (createWall)
		{
			// Sorting every frame makes the indices in RecalculatePoints and ReconnectJoints
			// follow the current ring order.
			borderTransforms.Sort(SortByPhi);
			float distance = float.MaxValue;
			// Smallest distance between opposite walls i and i + n/2; with n = 32 these pairs are
			// (0, 16) through (15, 31).
			for (int i = 0; i < n/2; i++)
			{
				float testDist = Vector3.Distance(borderTransforms[i].transform.position, borderTransforms[mod(i + n / 2, n)].transform.position);
				if (testDist < distance)
				{
					distance = testDist;
				}
			}

			if (distance < 0.9f)
			{
				FixShape();
			}
			if (Time.frameCount % 2 == 0 && reconnectJoints)
			{
				ReconnectJoints();
			}

			if (freeGooFromWall && Time.frameCount % 20 == 0)
			{
				FreeGooFromWall();
			}

			// At exactly 0.9 neither the reset nor the mesh update runs that frame.
			if (distance > 0.9f)
			{
				borderPoints = RecalculatePoints();
				meshFilter.mesh.vertices = borderPoints;
				meshFilter.mesh.uv = CreateUV();
			}
		}
	}
}
