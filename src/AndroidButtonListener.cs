using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Turns the Escape key into a click on this object, and suspends the parent listener while it is
/// enabled so only one handles the key.
/// </summary>
public class AndroidButtonListener : MonoBehaviour {
    // Should act as a timeout on click events / back button
    public float timeout = 0.5f;
    public AndroidButtonListener parent;
    float awakeTime;

    void Start() {
        if(parent) {
            parent.enabled = false;
        }
    }

    void OnEnable() {
        awakeTime = Time.unscaledTime;
        if(parent) {
            parent.enabled = false;
        }
    }

    public void ResetTimeout() {
        awakeTime = Time.unscaledTime;
    }

    void OnDisable() {
        if(parent) {
            parent.enabled = true;
        }
    }

    void Update() {
        // No back press counts while any level load runs, or within timeout seconds of enabling or
        // the last press, so a held key fires only once per timeout.
        if(!LevelLoadBushAnimation.loading && !LevelLoaderUI.startedLoading && !LoadLevel.isLoading && Input.GetKey(KeyCode.Escape) && Time.unscaledTime - awakeTime > timeout)
        {
            awakeTime = Time.unscaledTime;
            // force call the onclick, since the back button is essentially also one
            ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
}
