/*
 * Drives the generator that turns crystals into puzzle pieces. A trigger collider whose name
 * starts with "Crystal" marks the generator as loaded. PlayShakeAnimation then re-enables the
 * crystal and generator buttons while crystals remain and updates the shake count, or plays a
 * refusal sound and effect when the generator is not loaded. StartPieceAnimation uses up one
 * crystal counted in the generation script, asks that script for a random piece and triggers the
 * reveal.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneratorAnimationController : MonoBehaviour
{
    public AudioClip shakeSound;
    public AudioClip spitSound;
    public AudioClip nopeSound;
    public Button pieceButton;
    public Button generatorButton;
    public Button crystalButton;
    public GameController controller;

    private Animator shakeAnimation;
    private Animator showAnimation;
    private int shakeNumber;
    private CreateNewPuzzlePiece createScript;
    private AudioSource generatorSound;
    private Animator crystalsOnTop;

    public bool generatorHasCrystal;
    
    // Start is called before the first frame update
    void Start()
    {
        // Overrides any controller assigned in the Inspector; the leading slash limits the search
        // to a root object named GameController.
        controller = GameObject.Find("/GameController").GetComponent<GameController>();
        showAnimation = GameObject.Find("Animated Piece").GetComponent<Animator>();
        shakeAnimation = GetComponent<Animator>();
        createScript = GameObject.Find("Puzzle Generation").GetComponent<CreateNewPuzzlePiece>();
        generatorSound = GetComponent<AudioSource>();
    }

    public void StartPieceAnimation() {
        generatorSound.PlayOneShot(spitSound);
        createScript.crystalsAdded -= 1;
        // The shake count follows the crystals still added after this one, so 3 becomes 2.
        shakeNumber = createScript.crystalsAdded;
        shakeAnimation.SetInteger("shakeNumber", shakeNumber);
        createScript.GiveRandomPiece();
        showAnimation.SetTrigger("createPiece");
        shakeAnimation.SetTrigger("endShake");
        generatorHasCrystal = false;
    }

    public void PlayShakeSound() {
        generatorSound.PlayOneShot(shakeSound);
    }

    public void PlayShakeAnimation() {

        pieceButton.GetComponent<Animator>().SetTrigger("Highlighted");

        if(generatorHasCrystal) {
            // With no crystals left, the two buttons keep their current state.
            if(controller.crystalsLeft > 0) {
            crystalButton.interactable = true;
            generatorButton.interactable = true;
            }
            shakeAnimation.SetInteger("shakeNumber", createScript.crystalsAdded);
            generatorHasCrystal = false;    
        } else {
            generatorSound.PlayOneShot(nopeSound);
            shakeAnimation.SetTrigger("noCrystalsEffect");
        }

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.name.StartsWith("Crystal")) {
            pieceButton.GetComponent<Animator>().SetTrigger("Normal");
            GetComponent<Animator>().SetTrigger("crystalEnter");
            generatorHasCrystal = true;
        }
    }
       
}
