/*
 * Fills a UI Text with the localized string for textKey, switches the font for Chinese, and
 * shrinks the object horizontally when the string is longer than the limit. OnEnable sets the
 * font, subscribes UpdateText, and then loads the saved language. It falls back to the system
 * language and then to English. The change event that follows runs UpdateText, which sets the font
 * again for the culture that was loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Sets the text to a UI Text Component with a key from your translations dictionary.
/// </summary>
[RequireComponent(typeof(Text))]
public  class SetUIText : MonoBehaviour {
	/// <summary>
	/// The text key.
	/// </summary>
	public string textKey;
	public bool allCaps = false;
	
	private Text text;
	private LanguageManager languageManager;
	/// <summary>
	/// Static, so the fallback font and material are looked up once and shared by every instance.
	/// </summary>
	public static Font defaultFont;
	public static Material defaultMaterial;
	
	Vector3 origScale;
	Vector3 tmpVector;

	Color fontColor;
	
	public int maxCharCount = 7;
	
	public bool changeFont = true;
	

	
	void Awake(){
		if(!defaultFont)
		{
			Text dText = Camera.main.transform.Find ("OptionsMenu/DefaultFont").GetComponent<Text>();

			defaultFont = dText.font;
			defaultMaterial = dText.material;
		}	

		fontColor = Color.white;
		text = GetComponent<Text>();
		// The limit only grows: it becomes the authored text length when that is larger than the
		// set value.
		if(text.text.Length > maxCharCount){
			maxCharCount = text.text.Length;
		}
		origScale = transform.localScale;
		tmpVector = origScale;
	}
	
	void OnEnable()
	{
		languageManager = LanguageManager.Instance;
		if(changeFont) SetFont();
		string defLang = "en";
		if(languageManager.GetSupportedSystemLanguage() != null)
		{
			defLang = languageManager.GetSupportedSystemLanguage().languageCode;
		}
		
		string desiredLanguage = PlayerPrefs.GetString("language",defLang);

		languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(UpdateText);
		
		// The saved language loads if it is supported, else English.
		if(languageManager.IsLanguageSupported (desiredLanguage))
		{
			// Change language
			languageManager.ChangeLanguage(desiredLanguage);
		}
		
		else
		{
			languageManager.ChangeLanguage("en");
		}
	}
	
	public void SetFont()
		{
			string lang = languageManager.CurrentlyLoadedCulture.languageCode;
			// Language codes that start with zh use the built-in Arial with no material and the
			// cached white colour.
			if (lang.StartsWith("zh"))
			{
				text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
				text.material = null;
				text.color = fontColor;
			}
			else
			{
				text.material = defaultMaterial;
				text.font = defaultFont;
				text.color = Color.white;
			}
		}
	
	void OnDisable()
	{
		languageManager.OnChangeLanguage -= new ChangeLanguageEventHandler(UpdateText);
	}

	public void UpdateText(LanguageManager manager)
	{
		if(changeFont) SetFont();
		// A missing key leaves the previous text in place, and that text is still measured for
		// scaling below.
		if(manager.HasKey(textKey))
			text.text = languageManager.GetTextValue(textKey);
		if (text.text.Length > maxCharCount)
		{
			tmpVector.Set(origScale.x * ((float)maxCharCount/text.text.Length), origScale.y, origScale.z);
			transform.localScale = tmpVector;
		}
		else{
			transform.localScale = origScale;
		}
		
		if (allCaps) {
			text.text = text.text.ToUpper();
		}
	}
	
}
