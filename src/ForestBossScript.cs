using UnityEngine;

/// <summary>
/// The forest boss. StartTheForestBoss sends BossStart when the fight begins; the boss then starts
/// its attack through its FlameThrowerScript, laid out disabled until then.
/// </summary>
public class ForestBossScript : MonoBehaviour {

	public void BossStart () {
		GetComponentInChildren<FlameThrowerScript>(true).enabled = true;
	}
}
