/*
 * Plays random voice clips for a goo. PlaySound picks a clip list by a string tag and hands it to
 * PlaySoundUtil, which can refuse to play because the channel is busy, the cooldown has not run
 * out, or a percent roll fails. Trigger contacts send the other collider's tag through PlaySound,
 * but only once the start delay is over; other scripts can call PlaySound directly. Channels are
 * this object's own AudioSource components, and FadeInSeconds lowers channels 0 and 1 in ten
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GooAudioScript : MonoBehaviour {

	public float voiceCooldown = 1;
	public float sfxCooldown = 0.5f;
	private float lastVoiceTime = 0;
	private float lastSFXTime = 0;
	/// <summary>
	/// Starts true, so trigger contacts make no sound until StartDelay clears it one second after
	/// Start.
	/// </summary>
	private bool isDelaying = true;

    public AudioClip[] hitSolidVoice;
    public AudioClip[] hitSolidImpact;

    public AudioClip[] hitGooVoice;

    public AudioClip[] idle;

    public AudioClip[] touchVoice;

    public AudioClip[] hitBouncy;

    public AudioClip[] hitGooey;

    public AudioClip[] hitSturdy;

    public AudioClip[] hitSticky;

    public AudioClip[] collectible;

    public AudioClip[] fireHit;

    public AudioClip[] webHitVoice;

    public AudioClip[] steamHit;

    public AudioClip[] spider;

    public AudioClip[] cannot;

    public AudioClip[] fear;

    public AudioClip[] goalwait;

    public AudioClip[] levelclear;

    public AudioClip[] bouncySlime;
    public AudioClip[] bouncyADHD;

    public AudioClip[] gooeyPutfireOut;
    public AudioClip[] gooeyFunnel;
    public AudioClip[] gooeyMean;

    public AudioClip[] stickyIgnite;
    public AudioClip[] stickyFireOut;
    public AudioClip[] stickyPyroman;
    public AudioClip[] stickySteamEnter;

    public AudioClip[] stickyBlock;
    public AudioClip[] stickyFool;

    public AudioClip[] sturdyBoulderVoice;
    public AudioClip[] sturdyPhobia;
    public AudioClip[] sturdyShy;

    public AudioClip[] wallDestroyedVoice;

    public AudioClip[] stunVoice;

    public AudioClip[] levelStartVoice;

    public AudioClip[] buttonPressVoice;

    public AudioClip[] narrowVoice;

    public AudioClip[] disgustVoice;

    private AudioSource[] audios;

	void Start () {
		// Channels follow component order: the first AudioSource is channel 0, which every
		// PlaySound case uses, and the second is channel 1.
		audios = GetComponents<AudioSource>();

		StartCoroutine("StartDelay");
	}

	private IEnumerator StartDelay() {
		yield return new WaitForSeconds(1f);
		isDelaying = false;
	}
	
	void OnTriggerEnter2D(Collider2D other)
    {
    	// Only trigger contacts wait for the delay; direct PlaySound calls play straight away.
    	if(isDelaying) return;
    	

        PlaySound(other.tag);
    }

    public void PlaySound(string tag) {
        switch (tag)
        {
        	// Any tag without a case plays nothing.
        	default:
				break;
            case "Wall":
                // Random.Range(0, 100) gives 0 to 99 and the roll fails above 30, so 31 of 100
                // values pass, about a 31% chance.
                PlaySoundUtil(hitSolidVoice, 0, 30, false);
                break;
            case "Goo":
            	PlaySoundUtil(hitGooVoice, 0, 100, false);
                break;
            case "Web":
            	PlaySoundUtil(webHitVoice, 0, 100, true);
                break;
            case "WallDestroyed":
                PlaySoundUtil(wallDestroyedVoice, 0, 100, true);
                break;
            case "Touch":
                PlaySoundUtil(touchVoice, 0, 100, false);
                break;
            case "Boulder":
                PlaySoundUtil(sturdyBoulderVoice, 0, 100, false);
                break;
            case "PutFireOut":
            	PlaySoundUtil(gooeyPutfireOut, 0, 100, true);
                break;

            case "StickyIgnite":
            	PlaySoundUtil(stickyIgnite, 0, 100, true);
                break;
            case "StickyFireOut":
            	PlaySoundUtil(stickyFireOut, 0, 100, true);
                break;

            case "Stun":
                PlaySoundUtil(stunVoice, 0, 100, true);
                break;
            case "GoalWait":
                PlaySoundUtil(goalwait, 0, 35, false);
                break;
            case "Collectable":
                PlaySoundUtil(collectible, 0, 100, true);
                break;
            case "LevelStart":
                PlaySoundUtil(touchVoice, 0, 100, true);
                break;
            case "ButtonPressed":
                PlaySoundUtil(buttonPressVoice, 0, 50, true);
                break;
            case "Narrow":
                PlaySoundUtil(narrowVoice, 0, 100, true);
                break;
            case "Disgust":
                PlaySoundUtil(disgustVoice, 0, 100, true);
                break;
        }
    }

    void PlaySoundUtil(AudioClip clip, int channel, int probability, bool canInterrupt)
    {
        // canInterrupt skips both the busy check and the cooldown check. CheckCooldown still runs
        // for interrupting calls and still stamps the time when it passes. A sound that passes the
        // cooldown but then fails the probability roll still uses up the cooldown.
        if (audios[channel].isPlaying == true && canInterrupt == false) return;
        if (CheckCooldown(channel) == false && canInterrupt == false) return;
        // A probability of 100 or more always plays, with no roll.
        if (probability < 100 && Random.Range(0, 100) > probability) return;

        audios[channel].clip = clip;
        audios[channel].Play();
    }

    //same but takes an array instead of a clip.
    void PlaySoundUtil(AudioClip[] clipArray, int channel, int probability, bool canInterrupt)
    {
        // An empty list returns here, before any clip is picked from it.
        if (clipArray.Length == 0) return;

        if (audios[channel].isPlaying == true && canInterrupt == false) return;
        if (CheckCooldown(channel) == false && canInterrupt == false) return;
        if (probability < 100 && Random.Range(0, 100) > probability) return;

        // The integer Random.Range leaves out the upper bound, so any index from 0 to Length-1 can
        // be picked.
        audios[channel].clip = clipArray[Random.Range(0, clipArray.Length)];
        audios[channel].Play();
    }

    /// <summary>
    /// Example with voiceCooldown 1: after a play at 3.0, a call at 3.5 returns false, while a call
    /// at 4.1 returns true and moves lastVoiceTime to 4.1. Channels other than 0 and 1 always
    /// return false.
    /// </summary>
    bool CheckCooldown(int channel) {
    	if(channel == 0) {
    		if(Time.time > voiceCooldown + lastVoiceTime) {
    			lastVoiceTime = Time.time;
    			return true;
    		}
    		return false;
    	} else if(channel == 1) {
     		if(Time.time > sfxCooldown + lastSFXTime) {
    			lastSFXTime = Time.time;
    			return true;
    		}
    		return false;   		
    	}

    	return false;

    }

    	//fades out both audio channels over the given number of seconds
    public void FadeInSeconds(float seconds) {
    	StartCoroutine("Fade", seconds);
    }

    private IEnumerator Fade(float waitTime) {
    	// Each of the ten steps waits a tenth of the time. For seconds = 2 that is 0.2 s per step.
    	// Step i sets the volume to original × (1 − 0.1i), so it reaches 0 at i = 10 and is not
    	// restored afterwards.
    	float tmp = waitTime/10;

    	float origVolume0 = audios[0].volume;
    	float origVolume1 = audios[1].volume;

    	for(int i = 1; i < 11; i++) {
			audios[0].volume = origVolume0 - (i*(0.1f*origVolume0));
			audios[1].volume = origVolume1 - (i*(0.1f*origVolume1));

			yield return new WaitForSeconds(tmp);
    	}
    }
}
