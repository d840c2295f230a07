/*
 * At start, reveals art items for finished puzzles: if the saved flag forest_puzzle_finished or
 * castle_puzzle_finished is 1, every child named ArtItem7 or ArtItem8 respectively gets SetUpImage
 * called.
 */
using UnityEngine;
public class SetupImages : MonoBehaviour
{
    void Start ()
    {
        SetupForestImage();
        SetupCastleImage();
    }
    void SetupForestImage()
    {
        // A missing key reads as 0, so a puzzle never finished leaves its item untouched.
        if (PlayerPrefs.GetInt("forest_puzzle_finished",0) == 1)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == "ArtItem7")
                {
                    transform.GetChild(i).GetComponent<ImageButtonController>().SetUpImage();
                }
            }
        }
    }
    void SetupCastleImage()
    {
        if (PlayerPrefs.GetInt("castle_puzzle_finished",0) == 1)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == "ArtItem8")
                {
                    transform.GetChild(i).GetComponent<ImageButtonController>().SetUpImage();
                }
            }
        }
    }
}
