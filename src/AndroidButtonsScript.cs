using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;

//ATTACH TO MAINMENU OBJECT
public class AndroidButtonsScript: MonoBehaviour
{
}
