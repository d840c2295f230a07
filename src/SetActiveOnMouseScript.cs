/*
 * On a mouse click on this object's collider, enables, disables or flips the active state of every
 * target object, then plays this object's AudioSource if present. The flags are checked in the
 * order alwaysEnable, alwaysDisable, toggle, and only the first one set acts; with none set a
 * click does nothing.
 */
using UnityEngine;

public class SetActiveOnMouseScript : MonoBehaviour {

    public GameObject[] targetObjects;
    public bool alwaysDisable = false;
    public bool alwaysEnable = false;
    public bool toggle = false;
	// Use this for initialization
	void Start () 
    {
	    
	}
	void OnMouseDown()
	{
        if(alwaysEnable)
        {
            for(int i = 0; i < targetObjects.Length; i++)
            {
                targetObjects[i].SetActive(true);
            }

            if(GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }

            return;
        }

        if(alwaysDisable)
        {
            for (int i = 0; i < targetObjects.Length; i++)
            {
                targetObjects[i].SetActive(false);
            }

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
            return;
        }

        if(toggle)
        {
            for (int i = 0; i < targetObjects.Length; i++)
            {
                // Each target flips from its own activeSelf, so targets that start mixed stay
                // mixed.
                targetObjects[i].SetActive(!targetObjects[i].activeSelf);
            }

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
            return;
        }
        

	}
}
