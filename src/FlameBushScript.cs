using UnityEngine;
using System.Collections;

public class FlameBushScript : MonoBehaviour {
    /* This script controls the bush behaviour (and its various child objects).
     * Bushes have a lifespan once lit, and will begin to fade a few seconds after lighting.
     * Each bush is a collider also, as well as an object that LP tries to reach and pick up.
     * The bush also has a fire that keeps burning from the moment LP picks it up.
     * The igniter behind the bush is a hurting igniter, that burns all pathing objects so they must get around to the other side of the bush.
     */

    public GameObject smokeEffectPrefab, flameEffectPrefab;
    protected GameObject flameObject, smokeObject, igniterObject, stunObject;
    protected bool isLit, isLighting;
    public float burnTime, lightDelay;
    public Vector3 flamePositionOffset, smokePositionOffset, flameRotation;
    protected AudioSource aud;
    public AudioClip lightingSound, extinguishSound, burningLoopSound;
    protected ParticleSystem flamePsys, smokePsys;
    protected IgniterScript2 igniterScript;
    protected int fireContacts;

    // Use this for initialization
    protected virtual void Start () {
        igniterObject = transform.Find("Igniter").gameObject;
        stunObject = transform.Find("Stunner").gameObject;
        
        aud = GetComponent<AudioSource>();
        aud.spatialBlend = 0;

        flameObject = Instantiate(flameEffectPrefab, this.transform.position, this.transform.rotation);
        flameObject.transform.SetParent(this.transform);
        flameObject.transform.localPosition = flamePositionOffset;
        flameObject.transform.rotation = Quaternion.Euler(flameRotation);

        smokeObject = Instantiate(smokeEffectPrefab);
        // The smoke is placed in world space before parenting, so its offset is not rotated or
        // scaled by the bush.
        smokeObject.transform.position = this.transform.position + smokePositionOffset;
        smokeObject.transform.SetParent(this.transform);

        flamePsys = flameObject.GetComponent<ParticleSystem>();
        smokePsys = smokeObject.GetComponent<ParticleSystem>();
        igniterScript = igniterObject.GetComponent<IgniterScript2>();
    }

    protected void LightOn()
    {
        if (isLit || isLighting)
            return;

        isLighting = true;
        StartCoroutine("Light");
    }


    protected IEnumerator Light()
    {
        yield return new WaitForSeconds(lightDelay);

        isLit = true;
        flamePsys.Play();
        igniterScript.EnableIgniter();
        if (aud){
            aud.clip = lightingSound;
            aud.Play();
        }
        stunObject.SetActive(true);
        StartCoroutine("BurnTimer");
    }

    protected void LightOff()
    {
        if (!isLit)
            return;

        flamePsys.Stop();
        smokePsys.Play();
        
        StartCoroutine(FadeTheBush());
        igniterScript.DisableIgniter();

        if (aud)
        {
            aud.clip = extinguishSound;
            aud.Play();
        }

        stunObject.SetActive(false);
    }

    /// <summary>
    /// Any fire contact lights the bush. Leaving the fire does nothing, because once lit the bush
    /// burns for burnTime.
    /// </summary>
    protected virtual void EnteredFire(int id)
    {
        LightOn();
    }

    protected virtual void LeftFire(int id)
    {

    }
    

    protected virtual IEnumerator BurnTimer()
    {
            yield return new WaitForSeconds(burnTime);
            LightOff();
            // The smoke is detached so it keeps playing after the bush is deactivated; it is
            // destroyed 2 s later.
            smokePsys.gameObject.transform.SetParent(null, true);
            yield return new WaitForSeconds(2.0f);
            this.gameObject.SetActive(false);
            Destroy(smokeObject, 2.0f);
    }

    protected IEnumerator FadeTheBush()
    {
        // Each step closes 25% of the remaining gap every 0.08 s. Alpha 1 falls below 0.02 after
        // 14 steps, about 1.1 s.
        Color color = new Color(255f, 255f, 255f, 0);
        SpriteRenderer shadow = this.transform.Find("Shadow").GetComponent<SpriteRenderer>();
        SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
        while (sprite.color.a > 0.02)
        {
           sprite.color = Color.Lerp(sprite.color, color, 0.25f);
           shadow.color = Color.Lerp(shadow.color, color, 0.25f);
           yield return new WaitForSeconds(0.08f);
        }
    }

}
