/*
 * Turns a steam pipe on and off. Enable shows the particles and the impediment and steamforce
 * children and fades in a looping sound; Disable hides them and stops the sound. Activate and
 * Deactivate messages count triggers against triggerLimit and switch the state when the count
 * reaches or leaves the limit; disableOnActivation inverts which state that is, and isPermanent
 * stops reverting. Block forces the pipe off and keeps Enable from running until Unblock, which
 * replays the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SteamPipeScript : MonoBehaviour
{
    GameObject impediment;
    GameObject steamForce;
    GameObject steam;
    ParticleSystem particles;

    public GameObject MachineOn;
    public GameObject MachineOff;

    int triggerCount;
    public int triggerLimit = 1;
    public bool isPermanent;
    public bool disableOnActivation;
    public bool isOffByDefault;

    public bool autoLoadChildren = true;

    private bool isBlocked;
    private bool hasSwitched;

    public bool useMachines;

    // sound stuff
    private AudioSource aud;
    private float startingVolume;
    public AudioClip steamLoopSound;
    public float fadeTime = .06f;
    public AudioClip steamOffSound;

    private TurnOffFire turnFireOff;

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
        if (aud)
        {
            GameObject[] steampipes = GameObject.FindGameObjectsWithTag("Steam");
            // The volume is shared among all Steam-tagged objects: with three, each pipe gets 0.3,
            // which is also the level FadeIn ramps up to.
            aud.volume = .9f / steampipes.Length;
            steampipes = null;
            startingVolume = aud.volume;
        }

        if (autoLoadChildren)
        {
            steam = transform.Find("Steam").gameObject;
            impediment = steam.transform.Find("impediment").gameObject;
            steamForce = steam.transform.Find("steamforce").gameObject;

        }

        // Only logs; the null checks below let a pipe run with missing parts.
        if(steam == null || impediment == null || steamForce == null)
        {
            Debug.Log("Steampipe missing vital component.");
        }
        
        if (steam)
        {
            particles = steam.GetComponent<ParticleSystem>();
        }

        // Enable and Disable run here before turnFireOff is looked up, and neither calls
        // TurnOffBonfire, so start-up never triggers it.
        if (isOffByDefault)
        {
            Disable();
        }
        else
        {
            Enable();
        }

        if (steamForce)
        {
            turnFireOff = steamForce.GetComponent<TurnOffFire>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Activate()
    {
        triggerCount++;

        // With the default triggerLimit of 1, the first Activate switches the pipe; hasSwitched
        // records that for permanent pipes.
        if(triggerCount >= triggerLimit)
        {
            hasSwitched = true;
            if (disableOnActivation)
            {
                Disable();
            }
            else
            {
                Enable();
                if(turnFireOff != null)
                {
                    turnFireOff.TurnOffBonfire();
                }
            }
        }
    }


    void Deactivate()
    {
        triggerCount--;

        // Deactivate never reverts a permanent pipe; otherwise dropping below the limit undoes the
        // switch, with disableOnActivation reversing which state is restored.
        if(triggerCount < triggerLimit && !isPermanent)
        {
            if (disableOnActivation)
            {
                Enable();
                if(turnFireOff != null)
                {
                    turnFireOff.TurnOffBonfire();
                }
               
            }
            else
            {
                Disable();
            }
        }
    }


    void Disable()
    {
        // Disable shows MachineOn and hides MachineOff; Enable does the reverse.
        if(useMachines && MachineOn != null && MachineOff != null)
        {
            MachineOn.SetActive(true);
            MachineOff.SetActive(false);
        }

        if (particles)
        {
            particles.enableEmission = false;
        }

        if (impediment)
        {
            impediment.SetActive(false);
        }

        
        if (steamForce)
        {
            steamForce.SetActive(false);
        }
        // sound
        if (aud)
        {
            // A running fade would otherwise raise the volume again after the stop.
            StopCoroutine("FadeIn");
            FadeOut();
        }
    }

    void Enable()
    {
        // While blocked the pipe stays off; Disable has no such check, so Block always turns it
        // off.
        if(isBlocked)
        {
            return;
        }

        if (useMachines && MachineOn != null && MachineOff != null)
        {
            MachineOn.SetActive(false);
            MachineOff.SetActive(true);
        }

        if (particles)
        {
            particles.enableEmission = true;
        }

        if (impediment)
        {
            impediment.SetActive(true);
        }

        if (steamForce)
        {
            steamForce.SetActive(true);
        }

        // sound
        if (aud)
        {
            StopCoroutine("FadeIn");
            StartCoroutine("FadeIn");
        }
    }

    void FadeOut()
    {
        aud.Stop();
        aud.volume = startingVolume;
    }

    IEnumerator FadeIn()
    {
        aud.clip = steamLoopSound;
        aud.Play();
        aud.loop = true;

        // Volume steps through 0, 0.2, 0.4, 0.6, 0.8 and 1.0 of startingVolume, one step per
        // fadeTime, about 0.36 s at the default 0.06 s.
        for(int i = 0; i < 6; i++)
        {
            aud.volume = startingVolume * i * .2f;
            yield return new WaitForSeconds(fadeTime);
        }
        aud.volume = startingVolume;
    }

    void Block()
    {
        isBlocked = true;
        Disable();
    }

    /// <summary>
    /// Activate and Deactivate leave the count unchanged but re-run the switching logic, so the
    /// pipe returns to the state its count calls for; below the limit Deactivate runs first, so
    /// the count never crosses the limit on the way, unless a permanent pipe has already switched.
    /// </summary>
    void Unblock()
    {
        // Cleared first so the Enable reached through Activate or Deactivate is not skipped.
        isBlocked = false;
        if (triggerCount < triggerLimit && !(isPermanent && hasSwitched))
        {
            Deactivate();
            Activate();
        }
        else
        {
            Activate();
            Deactivate();
        }
    }
}
