/*
 * Builds a language picker. On Start, the template listItem is cloned once for each language
 * LanguageManager supports. Each clone gets the language's native name with a capital first letter
 * and a ListItem holding its code, and is placed under panel. Then the template is hidden and
 * UpdateColor greys the selected language. UpdateColor is public, so it can be called again to
 * refresh the highlight after the saved choice changes.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using System.Linq;
using UnityEngine.UI;

public class ListIterator : MonoBehaviour
{
	public GameObject listItem;
	public GameObject panel;
	private LanguageManager languageManager;
	public LinkedList<GameObject> listItems;
	public string currentSelection;
	/// <summary>
	/// Static fields, so they are loaded only once and shared by every instance.
	/// </summary>
	public static Font defaultFont;
	public static Material defaultMaterial;

	public void UpdateColor()
	{
		languageManager = LanguageManager.Instance;
		// Falls back to "en" unless the system language is supported and known.
		string language = "en";

		if (languageManager.GetSupportedSystemLanguage() != null &&
						    languageManager.GetSupportedSystemLanguage().englishName != "Unknown") 
		{
			language = languageManager.GetSupportedSystemLanguage().languageCode;
		}

		if (listItems != null) 
		{
			foreach (GameObject item in listItems)
			{
				// The saved "language" preference wins over the detected system language.
				currentSelection = PlayerPrefs.GetString("language", language);

				
				if (item.GetComponent<ListItem>().langCode == currentSelection)
				{
					item.GetComponent<Image>().color = Color.gray;
				} 
				else 
				{
					item.GetComponent<Image>().color = Color.white;
				} 	
			}
		} 	
	}

	// Use this for initialization
	void Start ()
	{
		// The font is looked up from the camera's OptionsMenu/DefaultFont text the first time
		// only.
		if (!defaultFont)
		{
			Text defaultText = Camera.main.transform.Find("OptionsMenu/DefaultFont").GetComponent<Text>();
			defaultFont = defaultText.font;
			defaultMaterial = defaultText.material;
		}
		languageManager = LanguageManager.Instance;

		listItems = new LinkedList<GameObject>();

		foreach (var language in languageManager.GetSupportedLanguages()) 
		{
			// instantiate a copy of list item
			GameObject cop = Instantiate(listItem);
            Text text = cop.GetComponentInChildren<Text>();

            // Codes beginning with "zh" use the built-in Arial font, and their material is left as
            // cloned.
            if (language.languageCode.StartsWith("zh"))
            {
                text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            }
            else
            {
                text.material = defaultMaterial;
                text.font = defaultFont;
            }

            string langname = language.nativeName;
            langname = FirstCharToUpper(langname);
            text.text = langname;
            listItems.AddLast(cop);
            cop.transform.SetParent(panel.transform);
            // SetParent keeps world scale by default, so the local scale is reset to one under the
            // panel.
            cop.transform.localScale = Vector3.one;
             
            ListItem component = cop.AddComponent<ListItem>();
            component.langCode = language.languageCode;

		}


		// Hide base list item
		listItem.SetActive(false);

		UpdateColor();

	}

    /// <summary>
    /// Throws on null or empty input. Otherwise it upper-cases just the first character, for
    /// example "español" becomes "Español".
    /// </summary>
    public static string FirstCharToUpper(string input)
    {
        if (string.IsNullOrEmpty(input))
            throw new System.ArgumentException("Null or empty string");

        char first = input.First();

        return (first + "").ToUpper() + input.Substring(1);
    }
}
