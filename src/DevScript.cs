/*
 * Runs a developer side panel that appears only when the DevMode player preference is nonzero.
 * Refresh runs on start, on enable and on each scene load. It caches child UI lookups, shows or
 * hides all children and finds the Goal-tagged object, reading its goo count from either a
 * GoalScript or a CastleHatchScript. While the panel is shown, Update copies that count into the
 * GoalCount text and plays a sound when the count rises. The public methods step through scenes,
 * toggle colliders on goo objects, toggle button images, mute the goal sound and mark the level as
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevScript : MonoBehaviour {

    Text levelText;
    Text goalCountText;
    GameObject panel;
    GoalScript forestGoalScript;
    CastleHatchScript castleGoalScript;
    /// <summary>
    /// Last goo count seen; any change updates the text, but only an increase plays the sound.
    /// </summary>
    int triggerCount = 0;
    AudioSource aud;
    public AudioClip goalSound;
    /// <summary>
    /// Gate for Update: TurnOn sets it and TurnOff clears it.
    /// </summary>
    bool panelShown;

    bool playGoalSound = true;

    public Image[] buttonImages;

	// Use this for initialization
	void Start () {
        Refresh();
	}

    void OnLevelWasLoaded(int level)
    {
        Refresh();
    }

    void OnEnable()
    {
        Refresh();
    }

    public void ToggleImages()
    {
        for(int i = 0; i < buttonImages.Length; i++)
        {
            if(buttonImages[i] != null)
            {
                // Swaps white and clear; any other color becomes white on the first toggle.
                if(buttonImages[i].color == Color.white)
                {
                    buttonImages[i].color = Color.clear;
                }
                else
                {
                    buttonImages[i].color = Color.white;
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
        if (!panelShown)
        {
            return;
        }

        // GoalScript takes priority when both are present; CastleHatchScript is read only when
        // there is no GoalScript.
        if (forestGoalScript)
        {
            if (forestGoalScript.GetGooCount() != triggerCount)
            {
                if (forestGoalScript.GetGooCount() > triggerCount && playGoalSound)
                {
                    aud.PlayOneShot(goalSound);
                }
                // triggerCount is updated after the comparison, so a drop in the count just
                // rewrites the text without sound.
                triggerCount = forestGoalScript.GetGooCount();
                goalCountText.text = triggerCount.ToString();
            }
        }
        else
        {
            if (castleGoalScript)
            {
                if (castleGoalScript.GetGooCount() != triggerCount)
                {
                    if (castleGoalScript.GetGooCount() > triggerCount && playGoalSound)
                    {
                        aud.PlayOneShot(goalSound);
                    }
                    triggerCount = castleGoalScript.GetGooCount();
                    goalCountText.text = triggerCount.ToString();
                }
            }
        }
	}

    void Refresh()
    {
        // The panel is looked up once and cached, and later calls reuse it.
        if (panel == null)
        {
            panel = transform.Find("SidePanel").gameObject;
        }

        // GetInt returns 0 for a missing key, so dev mode is off unless the key has been set.
        if (PlayerPrefs.GetInt("DevMode") == 0)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }

        if (levelText == null)
        {
            levelText = transform.Find("LevelName").GetComponent<Text>();
        }

        if (goalCountText == null)
        {
            // GoalCount may be absent, in which case goalCountText stays null.
            if(transform.Find("GoalCount")!=null)goalCountText = transform.Find("GoalCount").GetComponent<Text>();
        }

        if (aud == null)
        {
            aud = GetComponent<AudioSource>();
        }

        // The level name is written only while the panel is active, so after TurnOff it keeps its
        // last value.
        if (panel.activeSelf)
        {
            levelText.text = Application.loadedLevelName;
        }

        // With no Goal-tagged object, the previous script references stay as they were.
        GameObject goal = GameObject.FindGameObjectWithTag("Goal");
        if (goal)
        {
            forestGoalScript = goal.GetComponent<GoalScript>();
            castleGoalScript = goal.GetComponent<CastleHatchScript>();
        }
    }

    public void NextLevel()
    {
        // Steps through scenes by build index, so these load the next or previous scene in build
        // order.
        Application.LoadLevel(Application.loadedLevel+1);
    }

    public void PreviousLevel()
    {
        Application.LoadLevel(Application.loadedLevel - 1);
    }

    void TurnOff()
    {
        // panel.activeSelf stands for the state of all children; if the panel is already hidden,
        // the method returns with panelShown unchanged.
        if (!panel.activeSelf)
        {
            return;
        }
        panelShown = false;
        foreach(Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
    }

    public void ToggleGoalSound()
    {
        playGoalSound = !playGoalSound;
        // The indicator is visible while the goal sound is muted.
        transform.Find("SidePanel").Find("GoalSoundIndicator").gameObject.SetActive(!playGoalSound);
    }

    void TurnOn()
    {
        // panelShown is set before the early return, so Update starts tracking even when the
        // children were already active.
        panelShown = true;
        if (panel.activeSelf)
        {
            return;
        }

        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }
    }

    public void ToggleColliders()
    {
        GameObject[] Goos = GameObject.FindGameObjectsWithTag("Goo");
        Debug.Log(Goos.Length);
        for (int i = 0; i < Goos.Length; i++)
        {
            // Flips each goo's own CircleCollider2D and those on children whose names begin with
            // Wall or Audio, so calling it twice restores the original state.
            Goos[i].GetComponent<CircleCollider2D>().enabled = !(Goos[i].GetComponent<CircleCollider2D>().enabled);
            foreach (Transform child in Goos[i].transform)
                if(child.name.StartsWith("Wall") || child.name.StartsWith("Audio")) child.GetComponent<CircleCollider2D>().enabled = !(child.GetComponent<CircleCollider2D>().enabled);
        }
    }

    public void PassLevel()
    {
        DataStorage.PassLevel(Application.loadedLevelName);
    }

}
