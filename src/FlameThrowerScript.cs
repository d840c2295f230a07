/*
 * Fires bursts of projectiles from a spawn point toward the target's position, starting a new
 * burst whenever the previous one has finished.
 */
using UnityEngine;
using System.Collections;

public class FlameThrowerScript : MonoBehaviour {

	
	public GameObject originalProjectile;
	public GameObject sp;
	bool Firing ;
	public float burstInterval = 0.2f;
	public int burstLength = 6;
	// Use this for initialization

	public GameObject target;
	Vector2 pos;

	void Start () {

		// The spawn point is moved onto this object once; each shot then uses its position at that
		// moment.
		sp.transform.position = gameObject.transform.position;
		StartCoroutine("BurstCycle");
		
	}
	
	// Update is called once per frame
	void Update () {

	// StartCoroutine runs the coroutine up to its first yield, so Firing is already true before
	// the first Update and no second burst starts.
	if(!Firing){
		StartCoroutine("BurstCycle");
	}
	}
	IEnumerator BurstCycle(){
	
		Firing = true;

		// With the defaults, 6 shots 0.2 s apart make a 1.2 s burst, and the target position is
		// read again for every shot.
		for (int i = 0; i < burstLength; i++){
			GameObject projectile = Instantiate(originalProjectile,sp.transform.position,sp.transform.rotation);
			ProjectileScript ps = projectile.GetComponent<ProjectileScript>();
			pos = target.transform.position;
			ps.Fire(pos);
			yield return new WaitForSeconds(burstInterval);
		}
		Firing = false;
	}
}
