/*
 * Quits the running application through the single public method ApplicationQuit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationClosingScript : MonoBehaviour {
    public void ApplicationQuit() {
        Application.Quit();
    }
}
