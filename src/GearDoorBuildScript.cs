/*
 * Rebuilds a gear door's visible parts from template children. Generate first calls Clear to empty
 * ToothHost, WallHost and RailHost. It then clones tooth units with random sprites, mid and end
 * wall pieces, and rail segments along x. Each clone is parented under its host and switched on.
 */
using UnityEngine;

public class GearDoorBuildScript : MonoBehaviour {
	public Vector3 wallOffset;
	public Sprite[] toothSprites;
	public Sprite[] plateSprites;
	public int toothCount = 3;
	public int wallLength = 3;
	public int railLength = 3;
	GameObject railMidpiece; 
	/// <summary>
	/// Fixed x steps between cloned teeth and between mid walls, plus the extra gap before the far
	/// end wall.
	/// </summary>
	float toothSpacing = 0.557997f;
	float wallDist = 0.97f;
	float endDist = 0.95f;
	/// <summary>
	/// X step between rail segments, and from the last segment to the rail end.
	/// </summary>
	public float railDelta = 0.6f;

	public void Generate(){	
		Clear ();
		GameObject wall = transform.Find ("WallHost").gameObject;
		GameObject toothHost = transform.Find ("ToothHost").gameObject;
		GameObject rail = transform.Find ("RailHost").gameObject;

		GameObject template = transform.Find ("ToothUnit").gameObject;
		for(int i = 0; i < toothCount; i++){
			// Teeth are spaced toothSpacing apart in x from the template. With toothCount 3 the
			// offsets are 0, 0.558 and 1.116.
			GameObject copy = GameObject.Instantiate (template, template.transform.position + new Vector3 (toothSpacing * i, 0, 0), template.transform.localRotation);	
			// The int overload of Random.Range excludes its upper bound, so the index stays inside
			// the sprite array.
			copy.transform.Find("Tooth").GetComponent<SpriteRenderer>().sprite = toothSprites[Random.Range(0, toothSprites.Length)];
			copy.transform.Find("Plate").GetComponent<SpriteRenderer>().sprite = plateSprites[Random.Range(0, plateSprites.Length)];
			// Range(0,10) gives 0 to 9, so only 6 to 9 flip the tooth, about 4 teeth in 10.
			if(Random.Range(0,10) > 5){
				copy.transform.Find("Tooth").Rotate(0, 180, 0);
			}
			copy.transform.parent = toothHost.transform;
			// Local scale is set after reparenting, so each clone keeps the template's local scale
			// under its new host.
			copy.transform.localScale = template.transform.localScale;
			// Clones copy the template's active state, so each one is switched on here.
			copy.gameObject.SetActive (true);
		}
		template = transform.Find ("midwall").gameObject;
		for(int i = 0; i < wallLength; i++){
			GameObject copy = GameObject.Instantiate (template, template.transform.position + new Vector3 (wallDist * i, 0, 0), template.transform.localRotation);
			copy.transform.parent = wall.transform;
			copy.transform.localScale = template.transform.localScale;
			copy.gameObject.SetActive (true);
		}
		template = transform.Find ("endwall").gameObject;

		// The far end wall goes past every mid wall plus endDist. With wallLength 3 its offset is
		// 0.97*3 + 0.95 = 3.86, and it is then turned 180 degrees about z.
		GameObject endCopy = GameObject.Instantiate (template, template.transform.position + new Vector3 (wallDist * wallLength + endDist, 0, 0), template.transform.localRotation);
		endCopy.transform.Rotate (new Vector3 (0, 0, 180));	
		endCopy.transform.parent = wall.transform;
		endCopy.transform.localScale = template.transform.localScale;
		endCopy.gameObject.SetActive (true);

		// This second end wall keeps the template's own position and rotation.
		endCopy = GameObject.Instantiate (template, template.transform.position, template.transform.rotation);	
		endCopy.transform.parent = wall.transform;
		endCopy.transform.localScale = template.transform.localScale;
		endCopy.gameObject.SetActive (true);
		
		// The offset is added to WallHost's current position, so every Generate call moves it
		// again by wallOffset.
		wall.transform.position = wall.transform.position + wallOffset;
		
		
		Transform railParent = transform.Find("Rail");
		railMidpiece = railParent.Find("RailMid").gameObject;
		//Generate clean copies of the rail
		for(int i = 0; i < railLength; i++){
			GameObject copy = GameObject.Instantiate (railMidpiece, railMidpiece.transform.position + new Vector3 (railDelta * i, 0, 0), railMidpiece.transform.localRotation);
			copy.transform.SetParent(rail.transform);	
			copy.SetActive(true);
			// RailEnd is placed one railDelta past the last segment. With railLength 3 and
			// railDelta 0.6, segments sit at 0, 0.6 and 1.2 and the end at 1.8. With railLength 0,
			// neither segments nor the end are made.
			if(i == railLength - 1){
				GameObject ender = transform.Find("Rail").transform.Find("RailEnd").gameObject;
				GameObject end = GameObject.Instantiate (ender, copy.transform.position + new Vector3 (railDelta, 0, 0), ender.transform.rotation);	
				end.transform.SetParent(rail.transform);	
				end.SetActive(true);
			}
		}
		
		GameObject railStart = railParent.transform.Find("RailStart").gameObject;
		GameObject startCopy = GameObject.Instantiate (railStart, railStart.transform.position, railStart.transform.rotation);	
		startCopy.transform.SetParent(rail.transform);	
		startCopy.SetActive(true);
	}
	
	/// <summary>
	/// Each host is swept ten times with DestroyImmediate, because removing children inside a
	/// foreach over a Transform can skip some. Later passes remove the children an earlier pass
	/// missed.
	/// </summary>
	public void Clear(){
		//Destroy original teeth
		for(int count = 0;  count < 10; count++) {
			foreach(Transform child in transform.Find("ToothHost")) {
				GameObject.DestroyImmediate(child.gameObject);
			}
		}
		//Destroy original walls
		for(int count = 0;  count < 10; count++) {
			foreach(Transform child in transform.Find("WallHost")) {
				GameObject.DestroyImmediate(child.gameObject);
			}
		}
		//Destroy original rails
		for(int count = 0;  count < 10; count++) {
			foreach(Transform child in transform.Find("RailHost")) {
				GameObject.DestroyImmediate(child.gameObject);
			}
		}
	}
}
