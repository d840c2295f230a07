/*
 * Sets this object's Renderer sorting layer and order on Awake, in edit mode as well. With no
 * layerObject it uses its own two fields; with one it copies layer and order from that object's
 * Renderer, once per instance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSortingLayer : MonoBehaviour {
    public GameObject layerObject;
    public int orderInLayer;
    public string sortingLayerName = "Default";


    bool firstTime = true;

    // Use this for initialization
    void Awake () {
        SetLayer();
    }
    void SetLayer()
    {
        if (layerObject == null)
        {
            // This branch needs a Renderer on this object.
            GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            GetComponent<Renderer>().sortingOrder = orderInLayer;
        }
        // The copy runs once per instance; firstTime is private and not serialized, so it resets on
        // each load.
        if (firstTime)
        {
            if (layerObject)
            {
                firstTime = false;
                // If either Renderer is missing, firstTime is already false, so the copy is not
                // tried again.
                if (GetComponent<Renderer>() && layerObject.GetComponent<Renderer>())
                {
                    // The layer is set by ID and then by name; both come from the same source
                    // Renderer, so they name the same layer.
                    GetComponent<Renderer>().sortingLayerID = layerObject.GetComponent<Renderer>().sortingLayerID;
                    GetComponent<Renderer>().sortingLayerName = layerObject.GetComponent<Renderer>().sortingLayerName;
                    GetComponent<Renderer>().sortingOrder = layerObject.GetComponent<Renderer>().sortingOrder;
                }
            }
        }
    }
}
