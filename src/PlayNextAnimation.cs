/*
 * Every hundredth frame, starts a random clip from animationClips if nothing is playing. On
 * disable, it sets the current clip back to openingAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayNextAnimation : MonoBehaviour {
	
	public AnimationClip[] animationClips;
	public AnimationClip openingAnimation;
	public Animation anim;
	
	public void Update () {
		if (Time.frameCount % 100 == 0) {
			if (!anim.isPlaying) {
				anim.clip = animationClips[Random.Range (0, animationClips.Length)];
				anim.Play ();
			}
		}
	}
	
	public void OnDisable () {
		anim.clip = openingAnimation;
	}
}
