using UnityEngine;

public class ScrollCredits : MonoBehaviour
{
    public float scrollSpeed;

    private RectTransform rectTrans;
    private bool isScrolling = true;

    // Start is called before the first frame update
    void Start()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if(isScrolling) 
        {
            // Moves up in unscaled time, so it scrolls even when time is paused.
            rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, rectTrans.anchoredPosition.y + scrollSpeed * Time.unscaledDeltaTime);
        }

        // Scrolling pauses only while a mouse button or touch is held.
        if(Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            isScrolling = false;
        }
        else
        {
            isScrolling = true;
        }
    }
}
