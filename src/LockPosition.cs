/*
 * Two-page gallery strip that rests either at its starting anchored position or at that position
 * mirrored across x = 0. A horizontal drag of more than 35 pixels, or a call to MoveLeft or
 * MoveRight, sets a target that LateUpdate moves to quickly. With no pointer down and no such move
 * running, Update eases the strip to the page on its side of x = 0. Each frame Update also sets
 * the subtitle and shows the previous or next page object, hiding both while an image is zoomed
 * in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LockPosition : MonoBehaviour
{

    public Text subtitle;
    public GameObject nextPage;
    public GameObject prevPage;

    public float speed;
    public string storyText = "Story";
    public string puzzlesText = "Puzzles";

    private Vector2 position;
    private Vector2 endPosition;
    private RectTransform rectTrans;
    private bool hasTouch;
    private Vector3 targetPos = Vector3.zero;
    private bool buttonMove;
    private Vector2 pointerStartPos;
    private bool breakMovement;

    private GallerySound soundScript;

    // Start is called before the first frame update
    void Start()
    {
        rectTrans = GetComponent<RectTransform>();
        position = GetComponent<RectTransform>().anchoredPosition;
        // A start of (400, 0) gives an end of (-400, 0).
        endPosition = new Vector2(-position.x, position.y);

        soundScript = GameObject.Find("GallerySFX").GetComponent<GallerySound>();

    }

    public void MoveLeft()
    {
        targetPos = position;
    }

    public void MoveRight()
    {
        targetPos = endPosition;
    }
    
    void LateUpdate()
    {
        // Vector3.zero stands for no target; the fast move stops within 10 units and Update's
        // easing finishes the rest.
        if (targetPos != Vector3.zero && Vector3.Distance(rectTrans.localPosition, targetPos) > 10)
        {
            buttonMove = true;
            // Moves 2800 units per second, unaffected by time scale.
            rectTrans.localPosition = Vector3.MoveTowards(rectTrans.localPosition, targetPos, 2800 * Time.unscaledDeltaTime);
        }
        else
        {
            buttonMove = false;
            targetPos = Vector3.zero;
        }
        
    }

    public void StartDrag(BaseEventData data)
    {
        PointerEventData ped = data as PointerEventData;

        pointerStartPos = ped.position;
        breakMovement = true;
    }

    public void StopDrag(BaseEventData data)
    {
        PointerEventData ped = data as PointerEventData;
        // Start minus end, so dragging left gives a positive x: going from x 500 to 440 gives 60,
        // which is above 35, so MoveRight runs.
        Vector2 dragDelta = pointerStartPos - ped.position;

        breakMovement = false;

        if(dragDelta.x > 35)
        {
            MoveRight();
            soundScript.PlayPageFlipSound();
        }
        else if (dragDelta.x < -35)
        {
            MoveLeft();
            soundScript.PlayPageFlipSound();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.touchCount > 0 || Input.GetMouseButton(0)){
            hasTouch = true;
        } else { hasTouch = false; }

        // Eases only while nothing is touching; a held finger or mouse button leaves the strip
        // where the drag put it.
        if(rectTrans.anchoredPosition.x > 0 && hasTouch == false)
        {
            if(buttonMove == false)
            {
                rectTrans.anchoredPosition = Vector2.MoveTowards(rectTrans.anchoredPosition, position, Time.unscaledDeltaTime * speed);
            }
            
            // Set every frame, so the translation is looked up again each frame.
            subtitle.GetComponent<ChangeSubtitle>().SetSubtitle(storyText);

            if(!ImageButtonController.zoomedIn)
            {
                prevPage.SetActive(false);
                nextPage.SetActive(true);
            }
            else
            {
                prevPage.SetActive(false);
                nextPage.SetActive(false);
            }

        }
        else if(rectTrans.anchoredPosition.x <= 0 && hasTouch == false)
        {
            if(buttonMove == false)
            {
                rectTrans.anchoredPosition = Vector2.MoveTowards(rectTrans.anchoredPosition, endPosition, Time.unscaledDeltaTime * speed);
            }

            subtitle.GetComponent<ChangeSubtitle>().SetSubtitle(puzzlesText);

            if(!ImageButtonController.zoomedIn)
            {
                prevPage.SetActive(true);
                nextPage.SetActive(false);
            }
            else
            {
                prevPage.SetActive(false);
                nextPage.SetActive(false);
            }
        }
        
    }

}
