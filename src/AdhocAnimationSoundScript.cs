/*
 * Passes a PlaySound message to one of four assigned objects, with one public method for each
 * object so each can be started on its own. An unassigned slot makes its method do nothing.
 * SendMessage is used with its default options, so the target must have a PlaySound receiver.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdhocAnimationSoundScript : MonoBehaviour {
    public GameObject bouncyObject;
    public GameObject stickyObject;
    public GameObject gooeyObject;
    public GameObject sturdyObject;

    public void PlayBouncySound() {
        if (bouncyObject) {
            bouncyObject.SendMessage("PlaySound");
        }
    }

    public void PlayGooeySound() {
        if (gooeyObject) {
            gooeyObject.SendMessage("PlaySound");
        }
    }

    public void PlayStickySound() {
        if (stickyObject) {
            stickyObject.SendMessage("PlaySound");
        }
    }

    public void PlaySturdySound() {
        if (sturdyObject) {
            sturdyObject.SendMessage("PlaySound");
        }
    }
}
