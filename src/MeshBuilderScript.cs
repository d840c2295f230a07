/*
 * Builds an eight-vertex mesh from child objects named point0 to point7. It uses six fixed
 * triangles with normals facing -z and UVs placed around the edge of the texture square. Update
 * copies the children's local positions into the vertices every frame, in edit mode too, so moving
 * a point reshapes the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshBuilderScript : MonoBehaviour 
{
	public GameObject[] points;
	private MeshFilter mf;
	private Mesh mesh;
	private int childCount;
	private Vector3[] vertContainer;
	private MeshRenderer rend;
	public int numberOfVertices = 8;
	public string sortingLayerName = "Default";
	public int orderInLayer = 0;

	// Use this for initialization
	void Start () 
	{

		int numVert = numberOfVertices;
		vertContainer = new Vector3 [numVert];
		// The inspector array is replaced by the children found by name.
		points = new GameObject[numVert];

		for(int i = 0; i < points.Length; i++)
		{
			points[i] = transform.Find("point" + i).gameObject;
		}
	

		mf = GetComponent<MeshFilter>();
		mesh = new Mesh();
		mf.mesh = mesh;

		Vector3[] vertices = new Vector3[numVert];

		for(int i = 0; i < vertices.Length; i++)
		{
			vertices[i] = points[i].transform.localPosition;
		}

		// These arrays are written for exactly eight vertices. Four triangles cut off the corners
		// at 0, 2, 4 and 6, and 1-3-5 with 5-7-1 fill the middle.
		int[] triangles = new int[] {0, 1, 7, 1, 2, 3, 3, 4, 5, 5, 6, 7, 1, 3, 5, 5, 7, 1};
		Vector3[] normals = new Vector3[]{-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward};
		// UVs run around the square's edges: the right side for points 0 to 2, then the bottom,
		// the left and the top.
		Vector2[] uvs = new Vector2[] {new Vector2(1,1), new Vector2(1, 0.5f), new Vector2(1,0), new Vector2(0.5f, 0), 
			new Vector2(0, 0), new Vector2(0, 0.5f), new Vector2(0, 1), new Vector2(0.5f,1)};

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uvs;

		rend = GetComponent<MeshRenderer>();
		rend.sortingLayerName = sortingLayerName;
		rend.sortingOrder = orderInLayer;
	}
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0; i < vertContainer.Length; i++)
		{
			vertContainer[i] = points[i].transform.localPosition;
		}

		// Only positions are reassigned, so the triangles and UVs stay fixed.
		mesh.vertices = vertContainer;
	}
}
