/*
 * Remembers the language in use whenever the object wakes or is enabled. It takes the saved
 * "language" preference, or else the supported system language, or else "en". SetCurrentLanguage
 * applies this item's language, and SetOriginalLanguage reverts to the remembered one. Both save
 * the choice to PlayerPrefs.
 */
using UnityEngine;
using SmartLocalization;

public class SetLanguage : MonoBehaviour
{
	public string originalLang;

	void Awake() {
		UpdateOriginalLanguage ();
	}

	void OnEnable ()
	{
		UpdateOriginalLanguage ();
	}

	void UpdateOriginalLanguage() {
		LanguageManager lm = LanguageManager.Instance;
		string supportedLanguage = "en";
		if (lm.GetSupportedSystemLanguage () != null) {
			supportedLanguage = lm.GetSupportedSystemLanguage ().languageCode;
		}
		originalLang = PlayerPrefs.GetString ("language", supportedLanguage);
	}

	public void SetCurrentLanguage()
	{
		string lang = GetComponent<ListItem> ().langCode;
		LanguageManager.Instance.ChangeLanguage (lang);
		PlayerPrefs.SetString ("language", lang);
		PlayerPrefs.Save ();
	}

	public void SetOriginalLanguage()
	{
		LanguageManager.Instance.ChangeLanguage (originalLang);
		PlayerPrefs.SetString ("language", originalLang);
		PlayerPrefs.Save ();
	}
}
