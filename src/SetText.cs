/*
 * Puts the localized string for textKey into a TextMesh in lower case, with ñ and ç turned into
 * capitals, and narrows the object when the string is longer than the authored text. OnEnable
 * subscribes UpdateText before loading the saved or system language, so the change event fills the
 * text.
 */
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Sets the text to a key from your translations dictionary.
/// </summary>
public  class SetText : MonoBehaviour {
	/// <summary>
	/// The language manager.
	/// </summary>
	private LanguageManager languageManager;
	/// <summary>
	/// The text key.
	/// </summary>
	public string textKey;
	
	private TextMesh textMesh;
	
	Vector3 origScale;
	Vector3 tmpVector;
	
	public int maxCharCount = 7;
	
	void Awake(){
		textMesh = GetComponent<TextMesh>();
		// The authored text length becomes the width limit and replaces the field's default.
		maxCharCount = textMesh.text.Length;
		origScale = transform.localScale;
		tmpVector = origScale;
	}

	void OnEnable()
	{
		languageManager = LanguageManager.Instance;
		string desiredSystemLanguage = languageManager.GetSupportedSystemLanguage() != null ? languageManager.GetSupportedSystemLanguage().languageCode : "en";
		
		if(LanguageManager.Instance.GetSupportedSystemLanguage() == null || languageManager.GetSupportedSystemLanguage().englishName == "Unknown")
		{
			desiredSystemLanguage = "en";
		}

		string desiredLanguage = PlayerPrefs.GetString("language",desiredSystemLanguage);
		
		languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(UpdateText);
		// Change language
		languageManager.ChangeLanguage(desiredLanguage);
	}

	void OnDisable()
	{
		// A new delegate with the same target and method compares equal, so this removes the
		// handler added in OnEnable.
		languageManager.OnChangeLanguage -= new ChangeLanguageEventHandler(UpdateText);
	}
	
	public void UpdateText(LanguageManager manager)
	{		
		textMesh.text = LanguageManager.Instance.GetTextValue(textKey).ToLower().Replace('ñ','Ñ').Replace('ç', 'Ç');
		if (textMesh.text.Length > maxCharCount)
		{
			// With a limit of 7 and a 14-character string, the x scale becomes half the original,
			// while y and z stay the same.
			tmpVector.Set(origScale.x * ((float)maxCharCount/textMesh.text.Length), origScale.y, origScale.z);
			transform.localScale = tmpVector;
		}
		else
		{
			transform.localScale = origScale;
		}
	}

}
