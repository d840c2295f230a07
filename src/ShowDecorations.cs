/*
 * Shows the castle decoration and hides the forest one when the loaded scene name contains
 * "castle" (case-sensitive), and does the reverse otherwise. It runs on Start and on every enable.
 */
using UnityEngine;

public class ShowDecorations : MonoBehaviour {
	
	public GameObject forestDeco;
	public GameObject castleDeco;
	void Start () {
		EnableCorrectDecoration ();

	}
	void OnEnable(){
		EnableCorrectDecoration ();
	}

	public void EnableCorrectDecoration(){
		if(Application.loadedLevelName.Contains("castle")){
			castleDeco.SetActive(true);
			forestDeco.SetActive(false);
		}
		else{
			castleDeco.SetActive(false);
			forestDeco.SetActive(true);
		}
	}
	
}
