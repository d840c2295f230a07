using UnityEngine;

public class AnimationEventScript : MonoBehaviour
{
    AudioSource aud;
    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip sound)
    {
        // Unity's bool check skips a missing or destroyed source or clip.
        if (aud && sound)
        {
            aud.PlayOneShot(sound);
        }
    }


}
