using UnityEngine;

/// <summary>
/// The language code of one item of the language list.
/// </summary>
public class ListItem : MonoBehaviour {

	public string langCode;
}
