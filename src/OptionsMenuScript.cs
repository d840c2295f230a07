/*
 * Shows the options menu; gallery requests activate it, then find the Gallery object by path and
 * call ShowGallery on its CreateGallery component.
 */
using UnityEngine;

public class OptionsMenuScript : MonoBehaviour {
	public GameObject optionsMenu;
	public GameObject gameClosingDialog;
	
	public void ShowOptionsMenu()
	{
		optionsMenu.SetActive(true);
	}

	public void ShowGallery()
	{
		CreateGallery();
	}
	
	public void CreateGallery()
	{
		optionsMenu.SetActive(true);
		GameObject.Find("/OptionsMenu/menu_options/Menu/Gallery/").GetComponent<CreateGallery>().ShowGallery();
	}
}
