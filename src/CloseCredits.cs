/*
 * Finds the first object tagged Credits when Start runs, and destroys it when DestroyCredits is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class CloseCredits : MonoBehaviour 
{

    private GameObject credits;

    // Use this for initialization
    void Start () 
    {
        credits = GameObject.FindGameObjectWithTag("Credits");
    }

    public void DestroyCredits() 
    {
        Destroy(credits);
    }
}
