/*
 * Holds text references for energy, coins, crystals and gems, along with a loop that calls
 * RefreshText once a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DebugCurrencyScript : MonoBehaviour 
{
	Text energyText, coinText, crystalText, gemText;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	IEnumerator RefreshTimer()
	{
        // Loops without end, refreshing and then waiting one second, until the coroutine is
        // stopped.
        while(true)
        {
            RefreshText();
            yield return new WaitForSeconds(1);
        }
	}

	void RefreshText()
    {
    }

    public void ButtonPress(string magicword)
    {
    }
}
