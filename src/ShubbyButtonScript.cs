/*
 * A pressure button that counts distinct "Goo" colliders inside its trigger. When the count
 * reaches activationLimit, it plays onSound and sends "Activate" with its identifier to every
 * target. When the count drops below the limit, it plays offSound and sends "Deactivate". The
 * identifier is set by SetIdentifier.
 */
using UnityEngine;

public class ShubbyButtonScript : MonoBehaviour {
    private int colliderCount;
    private bool isActivated;
    public AudioClip onSound;
    public AudioClip offSound;
    private SpriteRenderer sprite;
    private int identifier;

    public GameObject[] targets = new GameObject[1];
    public int activationLimit = 1;
    /// <summary>
    /// Tracks which goo colliders are already inside, so a repeat enter is not counted twice and
    /// colliderCount matches the list size.
    /// </summary>
    private System.Collections.ArrayList colliders = new System.Collections.ArrayList();

    // Use this for initialization
    private void Start() {
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update() {

    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Goo" && !colliders.Contains(other)) {
            colliderCount++;
            colliders.Add(other);
        }
        // The count rises by one per entry, so with a limit of 2 the second goo activates the
        // button once. Later entries do nothing while isActivated is true.
        if (!isActivated && colliderCount == activationLimit) {
            isActivated = true;
            PlaySound(onSound);
            foreach (GameObject item in targets) {
                item.SendMessage("Activate", identifier);
            }

        }

    }
    private void OnTriggerExit2D(Collider2D other) {
        if (other.tag == "Goo" && colliders.Contains(other)) {
            colliderCount--;
            colliders.Remove(other);
        }
        // Deactivates as soon as one goo leaves at the limit, for example when 2 of 2 drops to 1.
        if (isActivated && colliderCount < activationLimit) {
            isActivated = false;
            PlaySound(offSound);
            foreach (GameObject item in targets) {
                item.SendMessage("Deactivate", identifier);
            }

        }

    }
    private void SetIdentifier(int id) {
        identifier = id;
    }

    /// <summary>
    /// Logs and returns without playing if the AudioSource or clip is missing. Otherwise it swaps
    /// in the clip before calling Play.
    /// </summary>
    private void PlaySound(AudioClip sound) {
        if (!GetComponent<AudioSource>()) {
            Debug.LogError("Can't play audio, source missing.");
            return;
        }
        if (sound == null) {
            Debug.Log("clip missing");
            return;
        }
        GetComponent<AudioSource>().clip = sound;
        GetComponent<AudioSource>().Play();
    }
}
