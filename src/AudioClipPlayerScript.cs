using UnityEngine;

public class AudioClipPlayerScript : MonoBehaviour {
    public AudioClip[] clips;
    public bool playSequence = true;

    private AudioSource aud;
    //Index of the next clip to play when playSequence is true.
    private int index;

    //This variable indicates if a search for another AudioSource is needed
	public GameObject audioSourceObject;
    public float coolDown;
    public bool startFromRandomIndex = true;
    float lastPlayed;

    // Use this for initialization
    void Awake () {

 		// A separate audio source object, when assigned, is used instead of this object's own
 		// source.
 		if(audioSourceObject != null )
		{
	        aud = audioSourceObject.GetComponent<AudioSource>();
		}else{
	        aud = GetComponent<AudioSource>();
		}

        if (startFromRandomIndex) {
            // The starting clip is random, so repeated objects don't all begin on the same clip.
            index = Random.Range(0, clips.Length);
        }

	}


	
    public void PlaySound() {
        // Calls within coolDown seconds of the last play are dropped, and so is every call when no
        // AudioSource was found.
        if (aud == null || Time.time - lastPlayed < coolDown)
            return;

        if (playSequence) {
            aud.PlayOneShot(clips[index]);
            index++;
            // Wraps around; with 3 clips the order is 0, 1, 2, 0.
            index = index % clips.Length;
        } else {
            // Choose random index
            aud.PlayOneShot(clips[Random.Range(0, clips.Length)]);          
        }
        lastPlayed = Time.time;
    }
}
