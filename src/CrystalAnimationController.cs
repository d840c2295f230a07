/*
 * Public hooks for a crystal object: one plays the fly sound on the crystal's own AudioSource, one
 * forwards to the puzzle generation script's input sound, and one destroys the crystal. Start
 * needs scene objects named Generator and Puzzle Generation.
 */
using UnityEngine;

public class CrystalAnimationController : MonoBehaviour 
{
    public AudioClip flySound;
    
    private Animator generatorShake;
    private CreateNewPuzzlePiece createScript;
    private AudioSource crystalSound;

    // Start is called before the first frame update
    void Start()
    {
        generatorShake = GameObject.Find("Generator").GetComponent<Animator>();
        createScript = GameObject.Find("Puzzle Generation").GetComponent<CreateNewPuzzlePiece>();
        crystalSound = GetComponent<AudioSource>();
    }

    public void StartGeneratorShakeAnimation() 
    {
        Destroy(gameObject);
    }

    public void PlayFlySound() {
        crystalSound.PlayOneShot(flySound);
    }

    public void PlayInputSound() {
        createScript.PlayInputSound();
    }

}
