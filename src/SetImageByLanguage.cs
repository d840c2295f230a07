using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script uses SmartLocalization to change the image shown on a UI element when choosing another language.
/// For instance to show the Finnish text of a button or the Swedish text of a button by showing an image of the text
/// in the specific language. This way you can's include text in the sprite atlas and don't have to use a font that
/// supports all characters used in all supported languages (for instance Russian, Arabic or Japanese).
/// </summary>
public class SetImageByLanguage : MonoBehaviour 
{
	public Sprite fiImage; //assign the Finnish image in the inspector
	public Sprite svImage; //assign the Swedish image in the inspector
	
	private LanguageManager languageManager;
	
	// Use this for initialization
	void Awake()
	{
		languageManager = LanguageManager.Instance;
		// UpdateImage reads the languageManager field, so that field is set before the call.
		UpdateImage(languageManager); //update the language on awake to set the correct starting image
	}
	
	void OnEnable()
	{
		languageManager = LanguageManager.Instance;
		
		// Falls back to en when the system language has no supported match.
		string currentSystemLanguage = "en";
        if (languageManager.GetSupportedSystemLanguage() != null)
        {
            currentSystemLanguage = languageManager.GetSupportedSystemLanguage().languageCode;
        }

        // A saved language preference takes priority over the system language.
        string savedGameLanguage = PlayerPrefs.GetString("language", currentSystemLanguage);

        // Added on each enable and removed in OnDisable, so the handler is attached once per
        // enabled period.
        languageManager.OnChangeLanguage += UpdateImage; //register for the OnChangeLanguage event
        
        if (languageManager.IsLanguageSupported(savedGameLanguage))
        {
            languageManager.ChangeLanguage(savedGameLanguage);
        }
        else
        {
            languageManager.ChangeLanguage("en");   
        }				
	}
	
	void OnDisable()
	{
		languageManager.OnChangeLanguage -= UpdateImage;
	}
			
	/// <summary>
	/// When the language has been changed swap the image if the language is Finnish or Swedish
	/// </summary>
	public void UpdateImage(LanguageManager manager)
	{
		// Requires an Image on this object.
		Image image = GetComponent<Image>();
			
		string currentCultureSuffix = languageManager.CurrentlyLoadedCulture.languageCode; //use either LanguageCode, CountryCode or CultureCode
			
		if(currentCultureSuffix == "fi")
        {
            image.enabled = true;
            image.sprite = fiImage; //assign the Finnish Sprite
        }
        else if (currentCultureSuffix == "sv")
        {
			image.enabled = true;
            image.sprite = svImage; //assign the Swedish Sprite
		}
        else //hide the image if the chosen language is neither Finnish nor Swedish
        {
            // Any other language hides the Image instead of showing a default sprite.
            image.enabled = false;
        }
	}
}
