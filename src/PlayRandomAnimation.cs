/*
 * Every frameInterval frames, picks a random animation and either blends its object's lowercased
 * name plus "_movement" or plays it if idle.
 */
using UnityEngine;

public class PlayRandomAnimation : MonoBehaviour
{
	public Animation[] animations;
	public bool playRandomMainMenuIdleAnimation;
	public float frameInterval = 100f;
	
	public void Update()
	{
		// With frameInterval 100, frames 0, 100, 200 and so on trigger.
		if (Time.frameCount % frameInterval == 0)
		{
			Animation randomSelectedAnimation = animations[Random.Range(0, animations.Length)];
			
			if (playRandomMainMenuIdleAnimation)
			{
				randomSelectedAnimation.Blend(randomSelectedAnimation.gameObject.name.ToLower() + "_movement");
			}
			else if (!randomSelectedAnimation.isPlaying)
				randomSelectedAnimation.Play();
		}
	}
}
