using UnityEngine;
using System.Collections;

public class FlameBonfireScript : MonoBehaviour {
    /* Script for the bonfire flame. Bonfires ignite on startup and will remain lit for a set amount of time, before smouldering.
     * Smouldering requires no ongoing resources and a set amount of time will reignite it.
     * The lit bonfire spawns a secondary collider in the middle of the puzzle space that creates an obstacle for LP to navigate around and be careful when recharging its burn limit.
     * The ignition collider is child object to the bonfire, and will be enabled accordingly (to allow LP to re-ignite the bonfire without spawning a new flame).
     * When lit, the bonfire will continue to burn unless put out by Herder. Alternatively, it can be consumed entirely by BP or just allowed to burn out.
     */

    public GameObject smokeEffectPrefab, flameEffectPrefab;
    protected GameObject flameObject, smokeObject, smoulderObject, impedimentObject, igniterObject, stunObject;
    /// <summary>
    /// isStartup silences the lighting one-shot during Start. shouldBeLit holds the wanted state
    /// even while goo blocks lighting, so removing the goo can relight it.
    /// </summary>
    protected bool isSmouldering, isLit, isStartup = true, shouldBeLit;
    public bool isLitOnStart = true;
    public float burnTime, smoulderTime = 8, reignitionCooldown = 1.5f;
    protected float lastSmoulderRestartTime, lastFireRestartTime;
    public Vector3 flamePositionOffset, smokePositionOffset, flameRotation;
    protected AudioSource aud;
    public AudioClip lightingSound, extinguishSound, burningLoopSound;
    protected bool canBeLit = true;
    protected ParticleSystem flamePsys, smoulderPsys, smokePsys;

    protected IgniterScript2 igniterScript;
    protected int fireContacts;
    protected ArrayList gooList, fireList;
    protected Coroutine smoulderRoutine;

    public bool IsLit {
		get { return isLit; }
	}

	protected void Start () {
        //load objects
        smoulderObject = transform.Find("Smoulder").gameObject;
        impedimentObject = transform.Find("Impediment").gameObject;
        igniterObject = transform.Find("Igniter").gameObject;
        stunObject = transform.Find("Stunner").gameObject;

        aud = GetComponent<AudioSource>();
        if (aud && burningLoopSound)
        {
            aud.clip = burningLoopSound;
        }
        // A spatialBlend of 0 plays the audio fully 2D, at the same volume wherever the listener
        // is.
        aud.spatialBlend = 0;
        
        //create flame and smoke sourcesprefabs
        flameObject = Instantiate(flameEffectPrefab, this.transform.position, this.transform.rotation);
        flameObject.transform.SetParent(this.transform);
        flameObject.transform.localPosition = flamePositionOffset;
        // Rotation is set in world space, so flameRotation ignores the bonfire's own rotation.
        flameObject.transform.rotation = Quaternion.Euler(flameRotation);

        smokeObject = Instantiate(smokeEffectPrefab);
        smokeObject.transform.SetParent(this.transform);
        smokeObject.transform.localPosition = smokePositionOffset;

        flamePsys = flameObject.GetComponent<ParticleSystem>();
        smoulderPsys = smoulderObject.GetComponent<ParticleSystem>();
        smokePsys= smokeObject.GetComponent<ParticleSystem>();
        igniterScript = igniterObject.GetComponent<IgniterScript2>();

        //initialize
        gooList = new ArrayList();
        if (isLitOnStart)
            LightOn();

        // Cleared after the startup LightOn, so only that first lighting plays no lighting sound.
        isStartup = false;
        
        fireList = new ArrayList();
    }

	protected void OnTriggerEnter2D(Collider2D other) {

        //if goo is put on, make sure the bush can't be ignited
        if (other.tag == "Goo")
        {
            // Instance IDs keep each goo collider listed once; canBeLit stays false until every
            // one has left.
            if (!gooList.Contains(other.GetInstanceID()))
                gooList.Add(other.GetInstanceID());

            // Only the object named GooeyGoo puts the fire out; other goo just blocks ignition.
            if (other.name == "GooeyGoo" && isLit)
            {
                LightOff();
                other.SendMessage("PlaySound", "PutFireOut");
                other.GetComponent<EmotionController>().PlayAnimation("fire"); 
            }

            if (gooList.Count > 0)
                canBeLit = false;
        }
       
	}

	protected void OnTriggerExit2D(Collider2D other) {

        //if goo is taken off, make sure the bush can be ignited
        if (other.tag == "Goo" && gooList.Contains(other.GetInstanceID()))
        {
            gooList.Remove(other.GetInstanceID());
            if (gooList.Count == 0)
            {
                canBeLit = true;

                // Relights only if the last request was to be lit.
                if (shouldBeLit && !isLit)
                    LightOn();
            }
        }

	}

	protected virtual void LightOn(){
        shouldBeLit = true;
        // shouldBeLit is set before this guard, so a request blocked by goo is remembered.
        if (isLit || !canBeLit)
            return;

        isLit = true;
        flamePsys.Play();
        igniterScript.EnableIgniter();
        impedimentObject.SetActive(true);
        StopSmouldering();

        if (aud)
        {
            if(!isStartup)
                aud.PlayOneShot(lightingSound, 1);
            aud.Play();
        }

        stunObject.SetActive(true);

    }

    protected virtual void LightOff()
    {
        shouldBeLit = false;
        if (!isLit)
            return;

        isLit = false;
        flamePsys.Stop();
        smokePsys.Play();
        igniterScript.DisableIgniter();
        impedimentObject.SetActive(false);
        // A smoulderTime of 0 or less turns off automatic reignition.
        if (smoulderTime > 0)
            StartSmouldering();

        if (aud)
        {
            aud.Stop();
            aud.PlayOneShot(extinguishSound, 1);
        }

        stunObject.SetActive(false);
        // After reignitionCooldown, the fire relights if something burning is still touching it.
        StartCoroutine(CooldownTimer());
    }

    /// <summary>
    /// Unlike LightOff, this starts no smouldering and no cooldown, so nothing here relights it.
    /// </summary>
    public void TurnLightFullyOff()
    {
        shouldBeLit = false;
        if (!isLit)
            return;

        isLit = false;
        flamePsys.Stop();
        smokePsys.Play();
        igniterScript.DisableIgniter();
        impedimentObject.SetActive(false);

        if (aud)
        {
            aud.Stop();
            aud.PlayOneShot(extinguishSound, 1);
        }

        stunObject.SetActive(false);
    }

    protected void StartSmouldering()
    {
        smoulderPsys.Play();
        lastSmoulderRestartTime = Time.time;
        smoulderRoutine = StartCoroutine(SmoulderTimer());
    }

    protected void StopSmouldering()
    {
        if (smoulderRoutine != null)
            StopCoroutine(smoulderRoutine);
        smoulderRoutine = null;
        smoulderPsys.Stop();
    }
    
    protected IEnumerator SmoulderTimer()
    {
        while (true)
        {
            // Checked every 0.5 s, so with smoulderTime 8 reignition comes between 8 and 8.5 s
            // after smouldering starts.
            if (Time.time - lastSmoulderRestartTime > smoulderTime)
            {
                LightOn();
                break;
            }
            yield return new WaitForSeconds(0.5f);
        }
            
    }

    protected void EnteredFire(int id)
    {
        if (!fireList.Contains(id))
        {
            fireList.Add(id);
            // fireContacts tracks the number of IDs in fireList, since both change together.
            fireContacts++;
            // Stopping by name only reaches routines started by name, which matches
            // StartCoroutine("BurnTimer").
            StopCoroutine("BurnTimer");
            lastFireRestartTime = Time.time;
            LightOn();  
        }
    }

    protected void LeftFire(int id)
    {
        if (fireList.Contains(id))
        {
            fireList.Remove(id);
            fireContacts--;
            // The burn timer starts only when the last fire contact leaves; a burnTime of 0 keeps
            // it burning.
            if (burnTime > 0 && fireContacts == 0)
            {
                lastFireRestartTime = Time.time;
                StartCoroutine("BurnTimer");
            }
        }
    }

    protected IEnumerator CooldownTimer()
    {
        yield return new WaitForSeconds(reignitionCooldown);
        if (fireContacts > 0)
            LightOn();
    }

    protected IEnumerator BurnTimer()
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

    }
}
