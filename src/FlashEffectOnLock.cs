/*
 * Plays the lock-in flash, a particle burst plus the halo Animator's flash trigger, using
 * components fetched in Start.
 */
using UnityEngine;

public class FlashEffectOnLock : MonoBehaviour
{

    private Animator haloAnimation;
    private ParticleSystem flashParticle;

    // Start is called before the first frame update
    void Start()
    {
        flashParticle = GetComponent<ParticleSystem>();
        haloAnimation = GetComponent<Animator>();
        
    }

    public void StartLockInPlaceAnimation()
    {
        flashParticle.Play();
        haloAnimation.SetTrigger("flash");
    }
}
