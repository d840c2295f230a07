/*
 * Scrolls a map by moving content to one of a set of target offsets taken from this object's
 * active children. Awake stores the targets in child order for swipes, and by child name for
 * SetCenter and Center. StartDrag sets breakMovement, which halts the glide coroutines and
 * LateUpdate's snapping until StopDrag, and StopDrag may then glide to the neighbouring target.
 * While the map is open, LateUpdate holds content at currentCenter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimateMapToCenter : MonoBehaviour {
	/// <summary>
	/// Index i here matches index i of positionGameObjects, since Awake adds to both lists
	/// together.
	/// </summary>
	public List<Vector3> positions = new List<Vector3>();
	private List<GameObject> positionGameObjects = new List<GameObject>();
	private Dictionary<string, Vector3> positionsDictonary = new Dictionary<string, Vector3>();
	public Vector3 currentCenter;
	private Vector3 lastTarget = Vector3.zero;
	public bool moving = false;
	public bool mapOpen = false;
	private bool breakMovement = false;
	private List<Vector3> sortedPosition;
	
	public GameObject content;
	
	public float mapWidth = 325f;
	
	public bool snapping = true;
	
	private float snappingTimeout = 0f;
	
	private Vector2 pointerStartPos;

	private void Awake() {
		
		int childCount = transform.childCount;
		var extraOffset = new Vector3(-75f, 0f, 0f);
		
		for(int i = 0; i < childCount; i++) {
			if(transform.GetChild(i).gameObject.activeSelf) {
				// A child at (300, 20, 0) gives the target (-375, -20, 0).
				positions.Add(-transform.GetChild(i).transform.localPosition + extraOffset);
				positionGameObjects.Add(transform.GetChild(i).gameObject);
				positionsDictonary.Add(transform.GetChild(i).name, -transform.GetChild(i).transform.localPosition + extraOffset);
			}
		}
		sortedPosition = new List<Vector3>(positions);
		
		
		// For example, 325 on a 1080 by 1920 screen becomes 325 × 1.78 / 2, about 289.
		mapWidth = mapWidth * ((float)Screen.height / Screen.width) / 2f;
	}
	
	public void EnableSnapping() {
		snapping = true;
	}
	
	public void SnappingTimeout() {
		snappingTimeout = Time.unscaledTime;
	}
	
	public void DisableSnapping() {
		snapping = false;
	}
	
	public void MapOpen() {
		mapOpen = true;
		// IndexOf needs an exact match; if currentCenter is not a stored target, index is -1 and
		// every child is hidden.
		var index = positions.IndexOf(currentCenter);
		for(int i = 0; i < positionGameObjects.Count; i++) {
			if(index == i) {
				continue;
			}
			positionGameObjects[i].SetActive(false);
		}
	}
	
	public void MapClosed() {
		mapOpen = false;
		for(int i = 0; i < positionGameObjects.Count; i++) {
			positionGameObjects[i].SetActive(true);
		}
	}
	
	public void SetCenter(string levelName) {
		var pos = Vector3.zero;
		// An unknown name leaves pos at Vector3.zero, so content goes to the origin.
		positionsDictonary.TryGetValue(levelName, out pos);
		content.transform.localPosition = pos;
		currentCenter = pos;
	}
	
	public void Center(string levelName) {
		var pos = Vector3.zero;
		positionsDictonary.TryGetValue(levelName, out pos);
		StartCoroutine(MoveToPosition(pos));
	}
	
	public void SlideToZero() {
		StartCoroutine(SlideTowards(Vector3.zero));
	}
	
	public int SortByDistance(Vector3 p1, Vector3 p2) {
    	return Vector3.Distance(content.transform.localPosition, p1).CompareTo(Vector3.Distance(content.transform.localPosition, p2));
	}
	
	//ANIMATION
	public void SnapToClosest() {
		// Snapping pauses for half a second after SnappingTimeout is called.
		if(Time.unscaledTime - snappingTimeout < 0.5) {
			return;
		}
		
		// The copy is sorted again on every call because content moves between frames.
		sortedPosition.Sort(SortByDistance);
		currentCenter = sortedPosition[0];
		
		if(Vector3.Distance(content.transform.localPosition, sortedPosition[0]) > 0.2f) {
			content.transform.localPosition = Vector3.Lerp(content.transform.localPosition, currentCenter, 0.1f);
		}
	}
	
	public IEnumerator MoveToPosition(Vector3 pos) {
		moving = true;
		// Snapping is off during the glide so LateUpdate does not pull content toward another
		// target. It is turned back on when the loop ends, even when a drag broke the loop.
		snapping = false;
		lastTarget = pos;
		
		currentCenter = pos;
		while(breakMovement == false && Vector3.Distance(content.transform.localPosition, pos) > 0.2f) {
			content.transform.localPosition = Vector3.Lerp(content.transform.localPosition, currentCenter, 0.15f);
			yield return new WaitForSeconds(0.01f);
		}
		
		snapping = true;
		moving = false;
	}
	
	public IEnumerator SlideTowards(Vector3 pos) {
		moving = true;
		int counter = 0;
		
		currentCenter = pos;
		// Stops after 50 steps even if content has not arrived; the Vector2 distance and Lerp drop
		// z, so content ends with a z of 0.
		while(breakMovement == false && counter < 50 && Vector2.Distance(content.transform.localPosition, pos) > 0.2f) {
			counter++;
			content.transform.localPosition = Vector2.Lerp(content.transform.localPosition, currentCenter, 0.15f);
			yield return new WaitForSeconds(0.01f);
		}
		moving = false;
	}
	
	public void StartDrag(UnityEngine.EventSystems.BaseEventData data) {
		var eData = data as UnityEngine.EventSystems.PointerEventData;
		pointerStartPos = eData.position;
		
		breakMovement = true;
	}
	
	#region Infinite generation
	
	private int mod(int x, int m) {
	    if(m == 0) {
			return 0;
		}
		// Keeps the result non-negative for positive m: mod(-1, 5) gives (-1 + 5) % 5 = 4.
		return (x%m + m) %m;
	}
	
	#endregion
	
	public void StopDrag(UnityEngine.EventSystems.BaseEventData data) {
		var eData = data as UnityEngine.EventSystems.PointerEventData;
		var pointerEndPos = eData.position;
		
		var diff = pointerStartPos - pointerEndPos;
		
		breakMovement = false;
		
		// diff is start minus end, so moving the pointer left gives a positive x: 400 to 340 gives
		// 60 and steps to the next target. If currentCenter is not stored, IndexOf is -1, so a
		// left swipe goes to the first target and a right swipe does nothing.
		if(diff.x > 35f) {
			var index = positions.IndexOf(currentCenter) + 1;
			if(index >= 0 && index < positions.Count) {
				Vector3 pos = positions[index];
				StartCoroutine(MoveToPosition(pos));
			}
		} 
		else if(diff.x < -35f) {
			var index = positions.IndexOf(currentCenter) - 1;
			if(index >= 0 && index < positions.Count) {
				Vector3 pos = positions[index];
				StartCoroutine(MoveToPosition(pos));
			}
		}
	}
	
	private void LateUpdate() {
		if(!breakMovement && snapping && !mapOpen) {
			SnapToClosest();
		}
		if(mapOpen) {
			content.transform.localPosition = currentCenter;
		}
	}
}
