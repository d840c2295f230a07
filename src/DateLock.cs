/*
 * On start, loads the ui_splash scene before a fixed cutoff, and at or after the cutoff shows
 * expirationText instead.
 */
using UnityEngine;
using System;

public class DateLock : MonoBehaviour
{
    public GameObject expirationText;

	// Use this for initialization
	void Start () 
    {
		// DateTime.Now is local time, so the cutoff is compared in the device's time zone.
		if (DateTime.Now < DateTime.Parse("2018-06-30T23:59"))
        {
            Application.LoadLevel("ui_splash");
        }
        else
        {
            expirationText.SetActive(true);
        }
	}
}
