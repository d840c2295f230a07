/*
 * Caches this object's ParticleSystem in Start and plays it whenever PlaySmokeEffect is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AddSmokeEffectOnLock : MonoBehaviour
{

	private ParticleSystem smokeEffect;

	// Use this for initialization
	void Start()
	{
		smokeEffect = GetComponent<ParticleSystem>();
	}

	public void PlaySmokeEffect()
	{
		smokeEffect.Play();
	}
}
