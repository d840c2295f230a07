/*
 * Draws a beam between two physics-driven source objects. Each source is pushed toward its own
 * waypoint of the current pair, and both advance together once both arrive. Pairs are visited in a
 * loop or back and forth. Every fixed step, the line renderer and a box collider are stretched and
 * turned to span the two sources. Activate toggles power.
 */
using UnityEngine;

public class LazorScript : MonoBehaviour {

	private GameObject lazor;
	private GameObject[] wayPoints1, wayPoints2;
	private GameObject currentWayPoint1, currentWayPoint2;
	private int currentWayPointIndex;
	public float waypointThreshold = 0.05f;
	private LineRenderer lineRenderer;
	private GameObject source1, source2;
	public float forceMultiplier = 1;
	/// <summary>
	/// Saved so that PowerUp can restore the force after PowerDown sets it to zero.
	/// </summary>
	private float origForce;
	public float colliderLengthMultiplier = 1;
	public float colliderWidth = 2;
	/// <summary>
	/// These start as zero, so the first FixedUpdate finds both below the threshold and calls
	/// NextWaypoint. That call is what first sets currentWayPoint1 and currentWayPoint2.
	/// </summary>
	private Vector3 dir1, dir2, dir3;
	private bool isActive = true;
	private bool isReverse = false;
	public GameObject coll;
	private BoxCollider2D box;
	public bool isOnByDefault = true;
	public bool circularPath;
	public int startWaypoint;
	public GameObject externalWaypoints;
	private int activationCount = 0;
	public bool isOneUseOnly;
	
	// Use this for initialization
	void Start ()
	{
		origForce = forceMultiplier;
		box = coll.GetComponent<BoxCollider2D>();
		lazor = transform.Find("Lazor").gameObject;
		lineRenderer = lazor.GetComponent<LineRenderer>();
		lineRenderer.SetVertexCount(2);
		source1 = lineRenderer.transform.Find("LazorSource1").gameObject;
		source2 = lineRenderer.transform.Find("LazorSource2").gameObject;
		GetWaypoints();

		// A start index past the end falls back to the first waypoint.
		if (startWaypoint >= wayPoints1.Length) 
		{
			startWaypoint = 0;
		}

		source1.transform.position = wayPoints1[startWaypoint].transform.position;
		source2.transform.position = wayPoints2[startWaypoint].transform.position;
		currentWayPointIndex = startWaypoint;
		// A ping-pong path that starts on its last waypoint heads back first.
		isReverse = !circularPath && startWaypoint == wayPoints1.Length - 1;


		if (!isOnByDefault) 
		{
			PowerDown();
		}
	}

	/// <summary>
	/// Expects children named Waypoint1 to WaypointN, each holding WP1 and WP2. The child count
	/// sets N, so the names must be consecutive.
	/// </summary>
	private void GetWaypoints()
	{
		GameObject parent;

		if (externalWaypoints != null) 
		{
			parent = externalWaypoints;
		} 
		else 
		{
			parent = transform.Find ("Waypoints").gameObject;
		}

		wayPoints1 = new GameObject[parent.transform.childCount];
		wayPoints2 = new GameObject[parent.transform.childCount];

		for (int i = 0; i < parent.transform.childCount; i++) 
		{
			GameObject wayPointGroup = parent.transform.Find("Waypoint" + (i + 1).ToString()).gameObject;
			wayPoints1[i] = wayPointGroup.transform.Find("WP1").gameObject;
			wayPoints2[i] = wayPointGroup.transform.Find("WP2").gameObject;
		}
	}

	/// <summary>
	/// For a back-and-forth path with 3 waypoints starting at 0, successive calls give 1, 2 (the
	/// direction flips), 1, 0 (it flips again), 1, and so on. A circular path wraps from the last
	/// index to 0.
	/// </summary>
	private void NextWaypoint()
	{
		if (isReverse) 
		{
			currentWayPointIndex -= 1;
		} 
		else 
		{
			currentWayPointIndex += 1;
		}

		if (circularPath) 
				{
			if(currentWayPointIndex == wayPoints1.Length)
						{
				currentWayPointIndex = 0;
						}
				}

		if (!circularPath) 
				{
						if (currentWayPointIndex < 1 || currentWayPointIndex == wayPoints1.Length - 1) 
								{
								isReverse = !isReverse;
								}
				}

		currentWayPoint1 = wayPoints1[currentWayPointIndex];
		currentWayPoint2 = wayPoints2[currentWayPointIndex];

	}

	void FixedUpdate ()
	{


		// Both sources must be within the threshold before either moves on, which keeps the pair
		// in step.
		if (dir1.magnitude < waypointThreshold && dir2.magnitude < waypointThreshold) 
		{
			NextWaypoint();
		}

		lineRenderer.SetPosition(0, source1.transform.position);
		lineRenderer.SetPosition(1, source2.transform.position);

		// The z components are dropped, so only the distance in the plane counts toward arrival.
		dir1 = new Vector2(currentWayPoint1.transform.position.x - source1.transform.position.x, currentWayPoint1.transform.position.y - source1.transform.position.y);
		// The direction is normalized, so the push has the same size, forceMultiplier, at any
		// distance.
		source1.GetComponent<Rigidbody2D>().AddForce(dir1.normalized * forceMultiplier);
		dir2 = new Vector2(currentWayPoint2.transform.position.x - source2.transform.position.x, currentWayPoint2.transform.position.y - source2.transform.position.y);
		source2.GetComponent<Rigidbody2D>().AddForce(dir2.normalized * forceMultiplier);

		dir3 = new Vector2(source2.transform.position.x - source1.transform.position.x, source2.transform.position.y - source1.transform.position.y);
		// The box's length follows the distance between the sources, while its width stays fixed.
		box.size = new Vector2(colliderWidth, dir3.magnitude * colliderLengthMultiplier);
		// Centres the collider halfway between the two sources.
		coll.transform.position = source1.transform.position + (dir3 * 0.5f);
		Quaternion rotation = new Quaternion();
		rotation = Quaternion.LookRotation(dir3);
		// LookRotation points local forward along the beam. Euler(0, 90, 90) first carries local
		// up onto forward, so the box's y axis, which is the sized length, lies along the beam.
		rotation = rotation * Quaternion.Euler(0, 90, 90);
		coll.transform.rotation = rotation;

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Removes the pushing force, hides the line and disables the collider.
	/// </summary>
	void PowerDown ()
	{
		forceMultiplier = 0f;
		lineRenderer.enabled = false;
		coll.SetActive(false);
		isActive = false;
	}

	void PowerUp ()
	{
		forceMultiplier = origForce;
		lineRenderer.enabled = true;
		coll.SetActive(true);
		isActive = true;
	}

	/// <summary>
	/// Each message flips power. A one-use laser only responds to the first one.
	/// </summary>
	void Activate ()
	{
		if (activationCount > 0 && isOneUseOnly) 
		{
			return;
		}

		if (isActive) 
		{
			PowerDown();		
		} 
		else 
		{
			PowerUp();
		}

		activationCount += 1;
	}

	void Deactivate ()
	{

	}
}
