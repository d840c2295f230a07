/*
 * Spawns the credits prefab at the world origin and links its child ExitButton's
 * AndroidButtonListener to closeButton through its parent field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreateCredits : MonoBehaviour {
    public Transform creditsPrefab;
	public AndroidButtonListener closeButton;

    public void ShowCredits() {
        Transform credits;
        credits = Instantiate(creditsPrefab, new Vector3(0, 0, 0), new Quaternion());
        
        credits.Find("ExitButton").GetComponent<AndroidButtonListener>().parent 
			= closeButton;
    }
}
