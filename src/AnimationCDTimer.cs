using UnityEngine;

/// <summary>
/// Rerolls a random cooldown whenever the timer expires.
/// </summary>
public class AnimationCDTimer : MonoBehaviour
{
	public float timer, showTime;
	public float cooldown; 
	public int minCooldown, maxCooldown;  
	private Animator anim; 


	// Use this for initialization
	void Start ()
	{   //random times for the fish cooldown randomly b/t these values
		// The int overload of Random.Range excludes maxCooldown, so 2 and 5 give 2, 3 or 4
		// seconds.
		cooldown = Random.Range(minCooldown, maxCooldown);
		timer = Time.time + cooldown;
		anim = GetComponent<Animator>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		showTime = Time.time;
		if(timer <= Time.time)
		{
			Animate();
		}
		
	}
	
	void Animate()
	{
		cooldown = Random.Range(minCooldown, maxCooldown);
		timer = Time.time + cooldown; 
	}
}
