using UnityEngine;

public class ProjectileScript : MonoBehaviour 
{
	public GameObject target;		// the enemy's target
	public float forceMultiplier = 1.0f;

	public float lifetime = 5.0f; // Lifetime of the projectile in seconds

	public float torqueAmount = 4000f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void Fire( Vector2 pos )
	{
		// Only the direction counts, so the distance to pos doesn't change the push. If pos equals
		// the current position, the force is zero.
		Vector2 direction = new Vector2(pos.x - transform.position.x,pos.y - transform.position.y);

		GetComponent<Rigidbody2D> ().AddForce (forceMultiplier * direction.normalized);
		GetComponent<Rigidbody2D>().AddTorque( torqueAmount);

		// Destroyed after lifetime seconds whether or not it hits anything.
		Destroy(gameObject, lifetime);

	}

	public void SetTarget(GameObject newTarget)
	{
		target = newTarget;
	}
}
