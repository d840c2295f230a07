/*
 * Runs a goo's start-of-level effects. Start picks a particle child from the prefix of the level
 * name and hides the sun, which comes back after waitTime unless the goo has been grabbed first.
 * TouchHandleScript sends GooTouched, StartParticle and GooTouchEnd when a grab starts and ends,
 * and these switch the halo, sparks, glow and particles.
 */
using UnityEngine;
using System.Collections;

public class MoveStartScript : MonoBehaviour {

    public float waitTime = 15f;
    
    private ParticleSystem pSys;

	public bool tutorial;

	public GameObject glow;
	public GameObject sparks;

	public GameObject halo;
	public GameObject moveHalo;

    public GameObject sun;
    
    private Animator haloAnim;
	private Animator glowAnim;
    private Animator sunAnim;

	private bool hasMoved;

    private SpriteRenderer sunRenderer;

	// Use this for initialization
	void Start () {

        string levelName = Application.loadedLevelName;

        // Splits on the underscore character, so "forest_01" gives "forest" and selects
        // ForestParticle. A prefix that matches none of the four leaves no particle.
        string[] levelSplitted = levelName.Split("_"[0]);        

        GameObject targetPS = null;

		// The halo animator is fetched only if moveHalo is active at start; otherwise the later
		// halo calls are skipped.
		if (moveHalo.activeSelf)
		{
			haloAnim = moveHalo.GetComponent<Animator>();
		}

		if (glow)
		{
			glowAnim = glow.GetComponent<Animator> ();
		}

        if (glow && glowAnim && levelName == "forest_01")
        {
            glowAnim.SetTrigger("Tutorial");
        }

        if (levelSplitted[0] == "forest")
        {
            targetPS = transform.Find("ForestParticle").gameObject;
        }
        if (levelSplitted[0] == "castle")
        {
            targetPS = transform.Find("CastleParticle").gameObject;
        }
        if (levelSplitted[0] == "space")
        {
            targetPS = transform.Find("SpaceParticle").gameObject;
        }
        if (levelSplitted[0] == "inferno")
        {
            targetPS = transform.Find("InfernoParticle").gameObject;
        }


        if (targetPS)
        {
            targetPS.SetActive(true);
            pSys = targetPS.GetComponent<ParticleSystem>();
        }

        if (sun)
        {
            sunAnim = sun.GetComponent<Animator>();
            sunRenderer = sun.GetComponent<SpriteRenderer>();
            sunAnim.enabled = false;
            sun.SetActive(false);
            StartCoroutine("StartSun");
        }
    
	}

	public void GooTouched() {

		halo.SetActive(false);
        if (sun)
        {
            sun.SetActive(false);
        }

		// Recording the grab keeps StartSun from showing the sun when its wait ends.
		hasMoved = true;

		sparks.SetActive (true);

		if (haloAnim)
		{
			if (!(haloAnim.GetCurrentAnimatorStateInfo (0).IsName("gooHalo")) || !(haloAnim.GetCurrentAnimatorStateInfo (0).IsName ("gooHaloOn")))
			{
				haloAnim.SetBool ("Activated", true);
			}
		}
		
		if (glow) {
			glow.SetActive (true);
			if (glowAnim)
			{
				glowAnim.SetTrigger ("Activate");
			}
		}

	}

	public void StartParticle() {
		if (pSys) {
			pSys.Play(); 
		}
	}

	public void GooTouchEnd() {
		if (haloAnim) {
			haloAnim.SetBool ("Activated", false);
		}
	}

    IEnumerator StartSun()
    {
        // Alpha is cleared before the wait. With the default of 15 seconds, the sun appears only
        // if the goo has not been grabbed by then.
        sunRenderer.color = new Color(sunRenderer.color.r, sunRenderer.color.g, sunRenderer.color.b, 0);
        yield return new WaitForSeconds(waitTime);
        if (!hasMoved)
        {
            sun.SetActive(true);
            sunAnim.enabled = true;
            sunAnim.SetTrigger("StartSun");
        }
    }
}
