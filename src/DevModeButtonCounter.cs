/*
 * Counts presses through AddCount, and once more than ten have arrived it shows the dev mode
 * dialog and enables its close button.
 */
using UnityEngine;

public class DevModeButtonCounter : MonoBehaviour {

    int count;
    public GameObject devModeDialog;
    public AndroidButtonListener closeButton; 
	public void AddCount()
    {
        count++;
    }

    void Update()
    {
        // Checked every frame, so the eleventh press opens the dialog and every later frame sets
        // it active again.
        if(count > 10)
        {
            devModeDialog.SetActive(true);
            closeButton.enabled = true;
        }
    }
}
