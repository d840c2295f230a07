/*
 * Ends a level once enough distinct Goo-tagged colliders are inside this trigger at the same time.
 * Entering and leaving update a list of colliders and their count. When the count reaches
 * triggerLimit, the script locks itself, activates linked objects, records analytics and level
 * progress, and makes the four goo characters celebrate. It then either walks them to a Target
 * child and shows the menu after a delay, or shows the menu at once. A fanfare clip follows half a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoalScript : MonoBehaviour {
    private bool hasBeenTriggered;

    /// <summary>
    /// Holds each counted collider so that re-entries and exits stay consistent with the count.
    /// </summary>
    private ArrayList colliders = new ArrayList();
    public int triggerLimit = 1;
    private int colliderCount;

    private float startTime;
    private float finishTime;

    private GameObject target;
    public GameObject fireworks;
    public GameObject[] objectsToActivate;
    GameObject[] Goos = new GameObject[4];
    private bool forest = true;

    public bool IsWaitRunning
    {
        get { return isWaitRunning; }
    }
    private bool isWaitRunning;


    // Use this for initialization
    void Start () {
        // The four characters are found by name anywhere in the scene, not under this object.
        Goos[0] = GameObject.Find("BouncyGoo").gameObject;
        Goos[1] = GameObject.Find("GooeyGoo").gameObject;
        Goos[2] = GameObject.Find("StickyGoo").gameObject;
        Goos[3] = GameObject.Find("SturdyGoo").gameObject;
        if (this.transform.Find("Target"))
        {
            target = this.transform.Find("Target").gameObject;
        }
        startTime = Time.time;
        // The Wait enumerator is created once here so StopWait can stop the same instance that was
        // started.
        wait = Wait();
        isWaitRunning = false;
    }
    
    public int GetGooCount() 
    {
        return colliderCount;
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if (hasBeenTriggered) 
        { //don't check for trigger if already triggered.
            return;
        }

            if (other.tag == "Goo")
            {
                //Make sure no Goo is counted twice.
                if (!colliders.Contains(other)) 
                {
                    colliderCount++;
                    colliders.Add(other);
                }

                // The jump is requested on every entry, even for a collider that is already
                // counted.
                other.SendMessage("PlayAnimation", "happy_jump", SendMessageOptions.DontRequireReceiver);

                

                // With triggerLimit 3, three different goo colliders must be inside at once; one
                // leaving before the third arrives drops the count back.
                if (colliderCount >= triggerLimit)
                {
                    // Setting this first makes later enters and exits return early, freezing the
                    // count.
                    hasBeenTriggered = true;
                    ActivateObjects();

                    finishTime = Time.time;
                    SendAnalytics();
                    //Save progress
                    DataStorage.PassLevel(Application.loadedLevelName);                 

                    foreach (var goo in Goos)
                    {
                        var reaction = goo.GetComponent<GooReactionScript>();
                        reaction.DisableSound();
                        reaction.DisableTouch();
                        reaction.GoalCelebration();
                    }

                    if (target != (null))
                    {

                        // forest is never changed in this class, so only whether an EndCollider
                        // child exists decides this.
                        if (forest == true && (this.transform.Find("EndCollider")) != null)
                        //Wonky fix for forest camera issues. Movement up the tree lands the camera in worldmap
                        {
                            this.transform.Find("EndCollider").GetComponent<Collider2D>().isTrigger = true;
                        }


                        if (fireworks != null)
                        {
                            // The fireworks are detached from this object and placed at the
                            // camera's x and y with z 0, at unit scale, before being shown.
                            fireworks.transform.parent = null;
                            fireworks.transform.localScale = new Vector3(1, 1, 1);
                            fireworks.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
                            fireworks.SetActive(true);
                        }

                        foreach (var goo in Goos)
                        {
                            var move = goo.GetComponent<MoveToScript>();
                            move.MoveTo(target.transform.position);
                        }

                        // Showing the menu is left to Wait, one second after the goo start moving.
                        StartCoroutine(wait);
                    }
                    else
                    {
                        // Without a target, the menu appears immediately instead of after the wait.
                        //For entering stage via sign, show the menu at the end of the stage.
                        Camera.main.gameObject.SendMessage("ShowMenu");
                    }

                    StartCoroutine("Fanfare");
                   
                }
                

            }
    }

    IEnumerator Fanfare()
    {
        yield return new WaitForSeconds(0.5f);
              
            if (this.GetComponent<AudioSource>())
            {
                this.GetComponent<AudioSource>().Play();
            }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (hasBeenTriggered) 
        { //don't check for trigger if already triggered.
            return;
        }
       
            if (other.tag == "Goo")
            {
                // Only colliders that were counted lower the count, so an uncounted goo leaving
                // leaves it unchanged.
                if (colliders.Contains(other))
                {
                    colliderCount--;
                    colliders.Remove(other);
                }
                other.SendMessage("StopAnimation", SendMessageOptions.DontRequireReceiver);
                other.SendMessage("StopGoalJump", SendMessageOptions.DontRequireReceiver);
            }
    }

    private void ActivateObjects() 
    {
        if (objectsToActivate == null || objectsToActivate.Length == 0)
        {
            return;
        }

        for (int i = 0; i < objectsToActivate.Length; i++)
        {
            // Every slot must hold an object. Each one receives an Activate message, and because
            // no options are passed, that message requires a receiver.
            objectsToActivate[i].SendMessage("Activate");
        }
    }

    IEnumerator wait;

    private IEnumerator Wait() 
    {
        isWaitRunning = true;
        yield return new WaitForSeconds(1f);
        Camera.main.gameObject.SendMessage("ShowMenu");
        // Five seconds after the menu appears, all four goo objects are deactivated.
        yield return new WaitForSeconds(5f);
        foreach (var goo in Goos)
        {
            goo.SetActive(false);
        }
        isWaitRunning = false;
    }

    /// <summary>
    /// Stopping before the end leaves isWaitRunning true.
    /// </summary>
    public void StopWait() 
    {
        StopCoroutine(wait);
    }

    private void SendAnalytics()
    {
        // Time since Start in seconds, sent as the event value.
        float time = finishTime - startTime;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Levels:LevelClear:Forest:" + Application.loadedLevelName, time);
        if (Application.loadedLevelName == "forest_21") 
        {
            // For example, 15 collectables collected gives 15 / 20 = 0.75.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Levels:WorldClear:CollectedCrystals:" + Application.loadedLevelName, DataStorage.CollectablesCollected("forest")/20f);
        }
    }
}
