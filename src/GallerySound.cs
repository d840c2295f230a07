/*
 * Plays the gallery's page flip, image and exit button clips as one-shots on a single AudioSource,
 * so overlapping calls mix rather than cut each other off.
 */
using UnityEngine;

public class GallerySound : MonoBehaviour
{

    public AudioClip pageFlipSound;
    public AudioClip imageSound;
    public AudioClip exitButtonSound;

    private AudioSource gallerySFX;

    // Start is called before the first frame update
    void Start()
    {
        gallerySFX = GetComponent<AudioSource>();
    }

    public void PlayPageFlipSound()
    {
        gallerySFX.PlayOneShot(pageFlipSound);
    }

    public void PlayImageSound()
    {
        gallerySFX.PlayOneShot(imageSound);
    }

    public void PlayExitButtonSound()
    {
        gallerySFX.PlayOneShot(exitButtonSound);
    }

}
