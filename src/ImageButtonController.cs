/*
 * Gallery image that zooms in and out. The static zoomedIn is shared by every instance and read by
 * page navigation, and it allows only one zoomed image at a time. Zooming in fires the zoom and
 * filter triggers, brings both to the front, turns off the scroll mask and horizontal scrolling,
 * and registers the image with the exit button. The exit button's tap later calls ImageZoomOut to
 * undo this.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageButtonController : MonoBehaviour
{

    public GameObject backgroundFilter;
    public ExitButtonController exitButton;
    public GallerySound gallerySound;
    public bool hasImage;
    public static bool zoomedIn = false;
    public ScrollRect scrollView;
    public Mask scrollViewMask;
    public GameObject spots;
    public GameObject title;

    private Animator zoomAnimation;
    private RectTransform rectTrans;
    private Animator backgroundFilterAnim;
    private RectTransform backgroundFilterTrans;
    private ImageButtonController imageButtonScript;
    private Image artImage;

     void Start()
    {
        zoomAnimation = GetComponent<Animator>();
        rectTrans = GetComponent<RectTransform>();
        backgroundFilterAnim = backgroundFilter.GetComponent<Animator>();
        backgroundFilterTrans = backgroundFilter.GetComponent<RectTransform>();
        imageButtonScript = GetComponent<ImageButtonController>();
    }

    /// <summary>
    /// Taps do nothing until this reveals the image and sets hasImage.
    /// </summary>
    public void SetUpImage() 
    {
        artImage = GetComponent<Image>();
        artImage.enabled = true;
        artImage.color = new Color (1f, 1f, 1f, 1f);
        if(title) { title.SetActive(true); }
        if(spots) { spots.SetActive(true); }
        
        hasImage = true;
    }

    public void OnImageTap()
    {
        if(!zoomedIn && hasImage) {
            gallerySound.PlayImageSound();
            PlayZoomAnimation();
            SetToForeground();
            zoomedIn = true;

            if(scrollViewMask != null && scrollView != null)
            {
                scrollViewMask.GetComponent<Image>().enabled = false;
                scrollViewMask.enabled = false;
                scrollView.horizontal = false;
            }

            // Started on the exit button, by name, so that button's own StopCoroutine calls can
            // cancel it.
            exitButton.StartCoroutine("FadeCountdown");
            exitButton.SetZoomedItem(imageButtonScript);

        } else if(zoomedIn) {
            // While any image is zoomed, a tap on any image only brings the exit button back.
            exitButton.SetButtonVisible();
        }
    }

    public void ImageZoomOut()
    {
        PlayZoomAnimation();
        SetToForeground();
        zoomedIn = false;

        if(scrollView != null && scrollViewMask != null)
        {
            scrollViewMask.enabled = true;
            scrollViewMask.GetComponent<Image>().enabled = true;
            scrollView.horizontal = true;
        }

    }

    public void PlayZoomAnimation()
    {
        zoomAnimation.SetTrigger("zoom");
        backgroundFilterAnim.SetTrigger("filter");
    }

    public void SetToForeground()
    {
        // The filter goes first, then the image, so when they share a parent the image draws above
        // the filter.
        backgroundFilterTrans.SetAsLastSibling();
        rectTrans.SetAsLastSibling();
    }

}
