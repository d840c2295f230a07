/*
 * Runs the goal hatch of a castle level. On Start it briefly opens and closes with its collider
 * solid, then becomes a trigger that counts distinct objects tagged Goo. An object named FifthGoo
 * only replays that open-and-close. When the fourth goo is in, Open plays effects, sends Fall to
 * the goos, pulls them toward the centre for about a second and then ends the level. EndLevel
 * shows the menu, shows fireworks, reports the time to GameAnalytics and marks the level passed in
 * DataStorage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class CastleHatchScript : MonoBehaviour {
	
	private int triggerCount = 0;
	/// <summary>
	/// Fixed at 4; FallCenter's array has the same size, and Open is called when the fourth goo is
	/// added, so every slot is filled.
	/// </summary>
	private int triggerLimit = 4;

	private ParticleSystem poofParticles;

	public bool playSmoke = true;
	
	public AudioClip fallSound;

	private GameObject fireworks;
	private Animation anima;
	
	private bool hasBeenOpened = false;

	private AudioSource[] aud;
	
	/// <summary>
	/// Keeps each goo counted only once, however often its colliders enter.
	/// </summary>
	private List<GameObject> goos = new List<GameObject>();

	private Collider2D col;
	
	private float startTime;
	private float finishTime;

    public float openingAnimationSpeed = 1;
    

    public int TriggerLimit{
		get{
			return triggerLimit;
		}
	}

    void Start(){
		
		poofParticles = transform.Find("PoofParticles").GetComponent<ParticleSystem>();
		fireworks = transform.Find("FireworksParent").gameObject;
		anima = GetComponent<Animation>();
	    aud = GetComponents<AudioSource>();
        startTime = Time.time;
		col = GetComponent<Collider2D>();
        StartCoroutine(OpenAndClose());
		
		
	}

   

    public int GetGooCount() {
		
		return triggerCount;
	}
	
	
	void Open() {
		
        if(hasBeenOpened)
            return;

		hasBeenOpened = true;

        // play opening animation etc.
        PlayOpeningEffects();
		
		for(int i = 0; i < goos.Count; i++) {
			
			goos[i].SendMessage("Fall");
		}

        aud[1].PlayOneShot(fallSound);
		
		StartCoroutine("FallCenter");
	}

    void PlayOpeningEffects() {
        if(playSmoke)
            poofParticles.Emit(20);

        anima.Play();
        anima["castle_hatch_open"].speed = openingAnimationSpeed;

        // sound
        aud[0].Play();
    }

	/// <summary>
	/// While the clip plays forward at triple speed the collider is solid. After 1 s the clip is
	/// set to its end and played back at -3 speed. After another 0.5 s the hatch becomes a trigger
	/// again.
	/// </summary>
	IEnumerator OpenAndClose(){
		col.isTrigger = false;
		if(playSmoke)
			poofParticles.Emit(5);
		
		anima.Play();
		anima["castle_hatch_open"].speed = 3;
		aud[0].Play();
        yield return new WaitForSeconds(1);

		anima["castle_hatch_open"].time = anima["castle_hatch_open"].length;
		anima["castle_hatch_open"].speed = -3;
		anima.Play();

        yield return new WaitForSeconds(0.5f);
		
		col.isTrigger = true;
	}
	
	IEnumerator FallCenter() {
		
		Rigidbody2D[] rbs = new Rigidbody2D[4];
		for(int i = 0; i < goos.Count; i++) {
			
			rbs[i] = goos[i].GetComponent<Rigidbody2D>();
		}
		
		Vector2 dir = Vector2.zero;
		
		// Ten pushes of 300 toward the hatch centre, 0.1 s apart. Then comes the fall sound and a
		// 0.4 s pause, so EndLevel runs about 1.4 s after Open.
		for(int i = 0; i < 10; i++) {
			
			for(int j = 0; j < rbs.Length; j++) {
				
				dir.Set(rbs[j].transform.position.x - transform.position.x, rbs[j].transform.position.y - transform.position.y);
				rbs[j].AddForce(-dir.normalized * 300);
			}
			yield return new WaitForSeconds(0.1f);
		}
        
		aud[1].Play();

        yield return new WaitForSeconds(0.4f);
        

		EndLevel();
	}
	
	void EndLevel(){
	
		Camera.main.gameObject.SendMessage("ShowMenu");
		
		if(fireworks) {
			fireworks.SetActive(true);
			fireworks.transform.parent = null;
			fireworks.transform.localScale = new Vector3(1,1,1);
			fireworks.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
			
		}
        // Seconds from Start until the fourth goo entered; Application.loadedLevelName supplies
        // the current scene name for the event and for DataStorage.
        float time = finishTime - startTime;
        GameAnalytics.NewDesignEvent("Levels:LevelClear:Castle:" + Application.loadedLevelName, time);
        DataStorage.PassLevel(Application.loadedLevelName);
        
	}

    void OnTriggerEnter2D(Collider2D other) {
		
		if(other.tag == "Goo") {
			
			if(other.name == "FifthGoo") {
				
				StartCoroutine(OpenAndClose());
				return;	
			}
			
			
			// Only a goo not already counted jumps and raises the count.
			if(!goos.Contains(other.gameObject)) {
			
				other.SendMessage("PlayAnimation", "happy_jump", SendMessageOptions.DontRequireReceiver);
				triggerCount++;
				goos.Add(other.gameObject);
			}
			
			if(triggerCount >= triggerLimit) {
				
				finishTime = Time.time;
				Open();
			}
		}
		
	}
	
	void OnTriggerExit2D(Collider2D other) {
		
		// Once opened, goos leaving during the fall no longer lower the count or stop their
		// animations.
		if(hasBeenOpened)
			return;
		
		if(other.tag == "Goo") {
			
			other.SendMessage("StopAnimation", SendMessageOptions.DontRequireReceiver);
			other.SendMessage("StopGoalJump", SendMessageOptions.DontRequireReceiver);

            if (goos.Contains(other.gameObject)) {
				triggerCount--;	
				goos.Remove(other.gameObject);
			}
			
		}
		
	}
}
