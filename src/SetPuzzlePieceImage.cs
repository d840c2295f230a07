/*
 * Offsets an image inside a piece by the negated, scaled local position of its grandparent piece
 * plus the offsets; it also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SetPuzzlePieceImage : MonoBehaviour
{

    private Image image;
    public float scaleFactor = 113.6f;

    public float xOffset;
    public float yOffset;

    private RectTransform rectTransform;

    public Vector3 GetImageLocalPosition()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();

        Transform puzzlePiece = transform.parent.parent;

        Vector3 center = new Vector3(puzzlePiece.localPosition.x + xOffset, puzzlePiece.localPosition.y + yOffset, 0f);
        
        // A piece at (1, 2) with zero offsets gives (-113.6, -227.2, 0) at the default scale.
        return center * -scaleFactor;

    }

    public Vector2 GetTransformSizeDelta()
    {
        // Needs rectTransform to have been cached by Start or GetImageLocalPosition first.
        return rectTransform.sizeDelta;
    }

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = GetImageLocalPosition();
    }
}
