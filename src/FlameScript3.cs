/*
 * Runs a fire on its game object: lighting starts the flame particles, enables the igniter and
 * stunner children and, optionally, the impediment collider, while putting it out reverses this,
 * puffs smoke and plays a sound. EnteredFire and LeftFire keep a count of fire contacts. While any
 * contact remains the flame is relit, and when the last one leaves, a burn timer can put it out.
 * After going out, a cooldown blocks relighting and a smoulder timer relights the flame after
 * smoulderTime. Both timers go through LightOn, so its guards decide whether relighting happens.
 */
using System.Collections;
using UnityEngine;

public class FlameScript3 : MonoBehaviour
{

    public bool isLitOnStart = true;
    public bool canBeExtinguished = true;
    public bool useImpedimentCollider = true;
    /// <summary>
    /// True only during Start, so the initial LightOn stays silent.
    /// </summary>
    private bool isStartup = true;
    public bool isOnSticky;
    public bool isDestroyedAfterBurntime;

    private bool canBeSustained;
    private bool isSmouldering;
    private bool isLit;
    private bool shouldBeLit;
    private bool canBeLit = true;

    public float burnTime;
    public float smoulderTime = 8f;
    public float reignitionCooldown = 1.5f;
    private float lastSmoulderRestartTime;
    private float lastFireRestartTime;

    public GameObject smokeEffectPrefab;
    public GameObject flameEffectPrefab;
    private GameObject flameObject;
    private GameObject smokeObject;
    private GameObject smoulderObject;
    private GameObject impedimentObject;
    private GameObject igniterObject;
    private GameObject stunObject;

    public Vector3 flamePositionOffset;
    public Vector3 smokePositionOffset;
    public Vector3 flameRotation;

    private AudioSource aud;
    public AudioClip lightingSound;
    public AudioClip extinguishSound;
    public AudioClip burningLoopSound;

    private ParticleSystem flamePsys;
    private ParticleSystem smoulderPsys;
    private ParticleSystem smokePsys;

    private IgniterScript2 igniterScript;

    /// <summary>
    /// Number of fire sources currently touching; only EnteredFire and LeftFire change it.
    /// </summary>
    private int fireContacts;

    private Coroutine smoulderRoutine;

    // Use this for initialization
    void Start()
    {
        // Children named Smoulder, Impediment, Igniter and Stunner must exist, or reading
        // .gameObject on the null Find result throws.
        smoulderObject = transform.Find("Smoulder").gameObject;
        impedimentObject = transform.Find("Impediment").gameObject;
        igniterObject = transform.Find("Igniter").gameObject;
        stunObject = transform.Find("Stunner").gameObject;

        aud = GetComponent<AudioSource>();
        // A spatialBlend of 0 makes the sound fully 2D, so its volume does not depend on listener
        // distance.
        aud.spatialBlend = 0f;

        flameObject = Instantiate(flameEffectPrefab, transform.position, transform.rotation);
        flameObject.transform.SetParent(transform);
        flameObject.transform.localPosition = flamePositionOffset;
        // Sets world rotation, so at setup the flame takes flameRotation regardless of how this
        // object is rotated.
        flameObject.transform.rotation = Quaternion.Euler(flameRotation);

        smokeObject = Instantiate(smokeEffectPrefab);
        smokeObject.transform.SetParent(transform);
        smokeObject.transform.localPosition = smokePositionOffset;

        flamePsys = flameObject.GetComponent<ParticleSystem>();
        smoulderPsys = smoulderObject.GetComponent<ParticleSystem>();
        smokePsys = smokeObject.GetComponent<ParticleSystem>();

        igniterScript = igniterObject.GetComponent<IgniterScript2>();

        // isLit must be false before LightOn, whose guard returns early when the flame is already
        // lit.
        isLit = false;
        if (isLitOnStart)
        {
            LightOn();
        }
        isStartup = false;

        // LightOn only turns the impediment on when useImpedimentCollider is true, so this step
        // just makes sure the child is off.
        if (!useImpedimentCollider)
        {
            impedimentObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only a collider that is both tagged Goo and named GooeyGoo puts the flame out.
        if (other.tag == "Goo" && other.name == "GooeyGoo")
        {
            LightOff();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
    }

    void LightOn()
    {
        // Refuses while already lit or during the extinguish cooldown; EnteredFire, SmoulderTimer
        // and the cooldown path through Arbitrate all rely on this guard.
        if(isLit || !canBeLit)
        {
            return;
        }
        isLit = true;
        flamePsys.Play();
        igniterScript.EnableIgniter();

        if (useImpedimentCollider)
        {
            impedimentObject.SetActive(true);
        }
        // Lighting cancels any pending smoulder relight and stops its particles.
        StopSmouldering();

        if (aud && !isStartup)
        {
            aud.clip = lightingSound;
            aud.Play();
        }
        stunObject.SetActive(true);
    }

    void LightOff()
    {
        if (!isLit || !canBeExtinguished)
            return;
        isLit = false;
        flamePsys.Stop();
        smokePsys.Play();
        igniterScript.DisableIgniter();

        if (useImpedimentCollider)
        {
            impedimentObject.SetActive(false);
        }

        // With a smoulderTime of zero or less, no smoulder relight is scheduled.
        if (smoulderTime > 0)
        {
            StartSmouldering();
        }

        if (aud)
        {
            aud.clip = extinguishSound;
            aud.Play();
        }

        stunObject.SetActive(false);
        // Lighting is blocked until reignitionCooldown has passed; then Arbitrate relights the
        // flame if it is still touching fire.
        canBeLit = false;
        StartCoroutine(CooldownTimer());
    }

    private void StartSmouldering()
    {
        smoulderPsys.Play();
        lastSmoulderRestartTime = Time.time;
        smoulderRoutine = StartCoroutine(SmoulderTimer());
    }

    private void StopSmouldering()
    {
        if (smoulderRoutine != null)
        {
            StopCoroutine(smoulderRoutine);
            smoulderRoutine = null;
        }
        smoulderPsys.Stop();
    }

    /// <summary>
    /// Polls every half second from the restart stamp; with smoulderTime 8, the first check past 8
    /// seconds relights the flame, about 8 to 8.5 seconds after it went out, unless the cooldown
    /// still blocks LightOn.
    /// </summary>
    IEnumerator SmoulderTimer()
    {
        while (true)
        {
            if (Time.time - lastSmoulderRestartTime > smoulderTime)
            {
                StopSmouldering();
                LightOn();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    void EnteredFire()
    {
        fireContacts++;

        if (isOnSticky)
        {
            Debug.Log(fireContacts);
        }

        // Stopping by name only affects a BurnTimer started by name, as LeftFire does; a new
        // contact cancels the countdown.
        StopCoroutine("BurnTimer");
        lastFireRestartTime = Time.time;
        LightOn();
    }

    void LeftFire()
    {
        fireContacts--;

        if (isOnSticky)
        {
            Debug.Log(fireContacts);
        }

        // Only the last departing contact starts the countdown; a burnTime of zero or less means
        // the fire never burns out on its own.
        if (burnTime > 0 && fireContacts == 0)
        {
            lastFireRestartTime = Time.time;
            StartCoroutine("BurnTimer");
        }
    }

    private void Arbitrate()
    {
        if (fireContacts > 0)
        {
            LightOn();
        }

        if (fireContacts == 0)
        {
        }
    }

    IEnumerator CooldownTimer()
    {
        yield return new WaitForSeconds(reignitionCooldown);
        canBeLit = true;
        Arbitrate();
    }

    void OnDisable()
    {
        // The cooldown timer stops with the object, so lighting is allowed again once it is back.
        canBeLit = true;
    }

    /// <summary>
    /// Puts the flame out once more than burnTime has passed since the last contact left, checking
    /// every half second; with burnTime 3 and a departure at t=10, it goes out around t=13 to 13.5.
    /// </summary>
    IEnumerator BurnTimer()
    {
        while (true)
        {
            if (Time.time - lastFireRestartTime > burnTime)
            {
                LightOff();
                Debug.Log("timer out");
                break;
            }
            yield return new WaitForSeconds(0.5f);
        }

        if (isDestroyedAfterBurntime)
        {
            // Detaching the smoke with its world position kept stops it from being destroyed along
            // with this object two seconds later.
            smokePsys.transform.SetParent(null, true);
            Destroy(this.gameObject, 2f);
        }
    }
}
