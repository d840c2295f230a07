using UnityEngine;

/// <summary>
/// Runs in edit mode so the line tracks its point objects while editing too.
/// </summary>
[ExecuteInEditMode]
public class LineRendererScript : MonoBehaviour
{
	public GameObject[] points;
	private LineRenderer lineRenderer;

	// Use this for initialization
	void Start ()
	{
		lineRenderer = GetComponent<LineRenderer>();
		// Vertex count is set once, so the points array must not change size after Start.
		lineRenderer.SetVertexCount(points.Length);
		DrawLines();

	}

	private void DrawLines()
	{
		for(int i = 0; i < points.Length; i++)
		{
			lineRenderer.SetPosition(i, points[i].transform.position);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		DrawLines();
	}
}
