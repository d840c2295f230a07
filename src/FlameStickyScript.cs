/*
 * Runs a fire whose contacts are tracked per source id, so repeated enter or leave messages from
 * the same source count once. Lighting plays the flame, enables the igniter and stunner, starts
 * the burning clip and tells the parent to play an ignite sound. Goo or an extinguisher touching
 * the lit fire, or the end of BurnTimer, puts it out. Once the last contact leaves, BurnTimer
 * shrinks the flame in three steps before putting it out, and a new contact restores the particle
 * settings cached in Start. After going out, a cooldown blocks relighting and then relights the
 * flame if contacts remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlameStickyScript : MonoBehaviour
{

    private bool isLit;
    private bool canBeLit = true;

    public float burnTime;
    public float reignitionCooldown = 1.5f;
    private float lastFireRestartTime;

    public GameObject smokeEffectPrefab;
    public GameObject flameEffectPrefab;
    private GameObject flameObject;
    private GameObject smokeObject;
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
    private ParticleSystem flamePsysLocal;
    private ParticleSystem smokePsys;

    private IgniterScript2 igniterScript;

    private int fireContacts;

    /// <summary>
    /// Particle values captured in Start, before BurnTimer ever changes them, so ResetFlameEffect
    /// can undo the shrinking.
    /// </summary>
    private float origFlameStartspeed;
    private float origFlameLifetime;
    private float origFlameEmissionrate;
    private float origFlameStartSize;
    private float origLocalStartspeed, origLocalLifetime, origLocalEmissionrate, origLocalStartSize;

    /// <summary>
    /// Ids of the fire sources currently in contact; entries are added and removed together with
    /// changes to fireContacts, so its count matches that field.
    /// </summary>
    private ArrayList idList;

    // Use this for initialization
    void Start()
    {
        igniterObject = transform.Find("Igniter").gameObject;
        stunObject = transform.Find("Stunner").gameObject;

        aud = GetComponent<AudioSource>();
        aud.spatialBlend = 0f;

        // The burning clip becomes the source's main clip, which LightOn starts with Play and
        // LightOff stops.
        if (aud && burningLoopSound)
        {
            aud.clip = burningLoopSound;
        }

        flameObject = Instantiate(flameEffectPrefab, transform.position, transform.rotation);
        // LocalFire must be a child of the flame prefab; it is shrunk and reset together with the
        // main flame system.
        flamePsysLocal = flameObject.transform.Find("LocalFire").GetComponent<ParticleSystem>();
        flameObject.transform.SetParent(transform);
        flameObject.transform.localPosition = flamePositionOffset;
        flameObject.transform.rotation = Quaternion.Euler(flameRotation);

        smokeObject = Instantiate(smokeEffectPrefab);
        smokeObject.transform.SetParent(transform);
        smokeObject.transform.localPosition = smokePositionOffset;

        flamePsys = flameObject.GetComponent<ParticleSystem>();
        smokePsys = smokeObject.GetComponent<ParticleSystem>();
        origFlameStartspeed = flamePsys.startSpeed;
        origFlameLifetime = flamePsys.startLifetime;
        origFlameEmissionrate = flamePsys.emissionRate;
        origFlameStartSize = flamePsys.startSize;
        origLocalStartspeed = flamePsysLocal.startSpeed;
        origLocalLifetime = flamePsysLocal.startLifetime;
        origLocalEmissionrate = flamePsysLocal.emissionRate;
        origLocalStartSize = flamePsysLocal.startSize;
        igniterScript = igniterObject.GetComponent<IgniterScript2>();

        idList = new ArrayList();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Extinguishers only act on a lit fire; otherwise the goo would also get its sound and
        // animation.
        if (isLit)
        {
            if (other.tag == "Goo" && other.name == "GooeyGoo")
            {
                LightOff();
                // The goo itself is told to play its put-out sound and its fire animation, so it
                // must have an EmotionController.
                other.SendMessage("PlaySound", "PutFireOut");
                other.GetComponent<EmotionController>().PlayAnimation("fire");
            }
            if (other.tag == "Extinguisher")
            {
                LightOff();
            }
        }
    }

    void LightOn()
    {
        if (isLit || !canBeLit)
        {
            return;
        }
        isLit = true;
        flamePsys.Play();
        // The parent must handle a PlaySound message, or SendMessage logs an error because by
        // default it requires a receiver.
        transform.parent.SendMessage("PlaySound", "StickyIgnite");
        igniterScript.EnableIgniter();

        if (aud)
        {
            // The lighting sound plays as a one-shot on top of the burning clip that Play starts.
            aud.PlayOneShot(lightingSound);
            aud.Play();
        }
        stunObject.SetActive(true);
    }

    public void LightOff()
    {
        if (!isLit)
            return;
        isLit = false;
        flamePsys.Stop();
        smokePsys.Play();
        igniterScript.DisableIgniter();

        transform.parent.SendMessage("PlaySound", "StickyFireOut");

        if (aud)
        {
            aud.Stop();
            aud.PlayOneShot(extinguishSound);
        }

        stunObject.SetActive(false);
        // Blocks LightOn until CooldownTimer clears this flag after reignitionCooldown seconds.
        canBeLit = false;
        StartCoroutine(CooldownTimer());
    }

    void EnteredFire(int id)
    {
        // ArrayList compares boxed ints by value, so an id that is already present is ignored and
        // restarts nothing.
        if(!idList.Contains(id))
        {
            idList.Add(id);
            fireContacts++;
            ResetFlameEffect();

            StopCoroutine("BurnTimer");
            lastFireRestartTime = Time.time;
            LightOn();
        }
    }

    void LeftFire(int id)
    {
        // Unknown ids are ignored, which keeps fireContacts equal to the number of tracked ids.
        if (idList.Contains(id))
        {
            idList.Remove(id);
            fireContacts--;

            if (burnTime > 0 && fireContacts == 0)
            {
                lastFireRestartTime = Time.time;
                StartCoroutine("BurnTimer");
            }
        }
    }

    IEnumerator CooldownTimer()
    {
        yield return new WaitForSeconds(reignitionCooldown);
        canBeLit = true;
        // Relights only if a source is still touching; otherwise the fire stays out until the next
        // EnteredFire.
        if(fireContacts > 0)
        {
            LightOn();
        }
    }

    void OnDisable()
    {
        // The cooldown timer stops with the object, so lighting is allowed again once it is back.
        canBeLit = true;
    }

    /// <summary>
    /// Splits burnTime into quarters: after each of the first three, start size is divided by 1.2
    /// and emission rate by 1.5, and then the fire goes out. With burnTime 4, size 1 and rate 30,
    /// the steps fall at 1, 2 and 3 seconds, leaving size about 0.58 and rate about 8.9 before
    /// LightOff at 4 seconds.
    /// </summary>
    IEnumerator BurnTimer()
    {

        yield return new WaitForSeconds(burnTime / 4f);

        // Each step divides the current value, so the reductions compound until ResetFlameEffect
        // restores the originals.
        flamePsys.startSize = flamePsys.startSize / 1.2f;
        flamePsys.emissionRate = flamePsys.emissionRate / 1.5f;
        flamePsysLocal.startSize = flamePsysLocal.startSize / 1.2f;
        flamePsysLocal.emissionRate = flamePsysLocal.emissionRate / 1.5f;

        yield return new WaitForSeconds(burnTime / 4f);

        flamePsys.startSize = flamePsys.startSize / 1.2f;
        flamePsys.emissionRate = flamePsys.emissionRate / 1.5f;
        flamePsysLocal.startSize = flamePsysLocal.startSize / 1.2f;
        flamePsysLocal.emissionRate = flamePsysLocal.emissionRate / 1.5f;

        yield return new WaitForSeconds(burnTime / 4f);

        flamePsys.startSize = flamePsys.startSize / 1.2f;
        flamePsys.emissionRate = flamePsys.emissionRate / 1.5f;
        flamePsysLocal.startSize = flamePsysLocal.startSize / 1.2f;
        flamePsysLocal.emissionRate = flamePsysLocal.emissionRate / 1.5f;

        yield return new WaitForSeconds(burnTime / 4f);

        LightOff();
    }

    private void ResetFlameEffect()
    {
        flamePsys.startLifetime = origFlameLifetime;
        flamePsys.startSpeed = origFlameStartspeed;
        flamePsys.emissionRate = origFlameEmissionrate;
        flamePsys.startSize = origFlameStartSize;

        flamePsysLocal.startLifetime = origLocalLifetime;
        flamePsysLocal.startSpeed = origLocalStartspeed;
        flamePsysLocal.emissionRate = origLocalEmissionrate;
        flamePsysLocal.startSize = origLocalStartSize;
    }
}
