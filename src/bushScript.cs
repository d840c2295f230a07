/*
 * Reacts to a "Goo"-tagged collider entering the trigger. If the sound is not already playing, it
 * plays with a random pitch. Then the "bushShake" animation plays and zero to three particles are
 * emitted at random.
 */
using UnityEngine;

public class bushScript : MonoBehaviour 
{
	private int	emissionCount;
	public GameObject particleObject;  
	public GameObject foliageObject;  
	private ParticleSystem pSys;
	private Animation anim;
	private AudioSource aud;
	// Use this for initialization
	void Start () 
	{
		pSys = particleObject.GetComponent<ParticleSystem>();
		anim = foliageObject.GetComponent<Animation>();
		// Draws the particles on the "Top" sorting layer.
		particleObject.GetComponent<Renderer>().sortingLayerName = "Top";
		aud = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Goo")
		{
			if (aud && !aud.isPlaying) 
            {
                aud.pitch = Random.Range(0.8f, 1.0f);
                aud.Play();
            }
			
			anim.Play("bushShake");
			// The integer Random.Range excludes its maximum, so this gives 0 to 99. That makes 0
			// particles 41% likely, 1 particle 30%, 2 particles 20%, and 3 particles 9%.
			int randEmit = Random.Range(0, 100);
			if(randEmit >= 0 && randEmit <= 40)
			{
				emissionCount = 0;
			}
			if(randEmit >= 41 && randEmit <= 70)
			{
				emissionCount = 1;
			}
			if(randEmit >= 71 && randEmit <= 90)
			{
				emissionCount = 2;
			}
			if(randEmit >= 91 && randEmit <= 100)
			{
				emissionCount = 3;
			}
			
			
			pSys.Emit(emissionCount);
		}
	}
}
