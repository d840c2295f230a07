/*
 * Unity calls Reset when the component is added or reset in the editor; it shows the crystals text
 * and every listed button except "Restart Button" and "Back Button".
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetUIComponents : MonoBehaviour
{
    public Text crystalsText;
    public Button[] uiButtons;

    private void Reset() 
    {
        crystalsText.gameObject.SetActive(true);
        for(int i = 0; i < uiButtons.Length; i++) {
            if(uiButtons[i].name == "Restart Button" || uiButtons[i].name == "Back Button")
            {
                uiButtons[i].gameObject.SetActive(false);
            }
            else 
            {
                uiButtons[i].gameObject.SetActive(true);
            }
        }
    }
}
