/*
 * Spawns one indicator per target from a prototype and relays seek on and off to every indicator.
 * SetTargets must run before Activate or Deactivate, because those loop over the indicator array
 * it builds.
 */
using UnityEngine;

public class TriggerTargetIndicatorParentScript : MonoBehaviour {
	
	public GameObject[] targets;
	GameObject[] indicators;
	public GameObject proto;
	public bool isSeeking;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void SeekOn() {
		foreach(GameObject indctr in indicators) {
			indctr.SendMessage("SeekOn");
		}
	}
	
	void SeekOff() {
		foreach(GameObject indctr in indicators) {
			indctr.SendMessage("SeekOff");
		}
	}
	
	void Activate() {
		SeekOn();
	} 
	
	void Deactivate() {
		SeekOff();
	}

	void SetTargets(GameObject[] trgs) {
		targets = trgs;
		indicators = new GameObject[targets.Length];
		for(int i=0; i<indicators.Length; i++) {
			// Each clone spawns at the prototype's own pose, is told its target, and is then
			// parented here.
			GameObject temp = Instantiate(proto, proto.transform.position, proto.transform.rotation);
			temp.SendMessage("SetTarget", targets[i]);
			temp.transform.parent = transform;
			indicators[i] = temp;
		}
	}
}
