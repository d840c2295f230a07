using UnityEngine;
using System.Collections;

public class ExplosionEffectScript : MonoBehaviour {
	public ParticleSystem particles;
	public float lifetime = 2;
	public int emissionCount = 50;
	// Use this for initialization
	void Start () {
		Explode ();
	}

	/// <summary>
	/// Destroys the whole effect object after its lifetime so particles are not left behind.
	/// </summary>
	IEnumerator Die()
	{
		yield return new WaitForSeconds (lifetime);
		Destroy (gameObject);
	}

	void Explode() 
	{
		particles.Emit (emissionCount);
		StartCoroutine ("Die");
	}

	// Update is called once per frame
	void Update () {
	
	}
}
