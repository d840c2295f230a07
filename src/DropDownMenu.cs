/*
 * Reads a whole number from the label and applies it to every light in lightArray, either as spot
 * angle or as range.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownMenu : MonoBehaviour  {

    public Light[] lightArray;
    public Text label;

    public void ChangeLight()
    {
        // int.Parse throws a FormatException on text such as "45.5" or empty text, and no light is
        // changed.
        int spotAngle = int.Parse(label.text);
        foreach(Light l in lightArray)
        {
            l.spotAngle = spotAngle;
        }
    }

    public void ChangeLightRange()
    {
        int range = int.Parse(label.text);
        foreach (Light l in lightArray)
        {
            l.range = range;
        }
    }
}
