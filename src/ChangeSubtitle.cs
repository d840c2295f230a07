/*
 * Shows a localized subtitle in the attached Text. SetSubtitle remembers a key and writes its
 * translation, or writes the string itself when the language has no such key. On enable it
 * subscribes UpdateText to the language-change event and switches to the saved language. It falls
 * back to the device language and then to "en", so the remembered key is translated again after
 * each language change.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ChangeSubtitle : MonoBehaviour 
{
    private Text subText;
    private LanguageManager languageManager;

    private string currentText;

    // Start is called before the first frame update
    void Start()
    {
        subText = GetComponent<Text>();
    }

    void OnEnable() 
    {
        languageManager = LanguageManager.Instance;
        string deviceLang = "en";
        if(languageManager.GetSupportedSystemLanguage() != null) {
            deviceLang = languageManager.GetSupportedSystemLanguage().languageCode;
        }

        string currentLanguage = PlayerPrefs.GetString("language", deviceLang);
        languageManager.OnChangeLanguage += UpdateText;
        languageManager.ChangeLanguage(currentLanguage);
    }

    void OnDisable() {
        languageManager.OnChangeLanguage -= UpdateText;
    }

    public void UpdateText(LanguageManager manager) 
    {
        // A key that is missing from the new language leaves the old text in place.
        if(manager.HasKey(currentText)) {
            subText.text = LanguageManager.Instance.GetTextValue(currentText);
        }
    }

    public void SetSubtitle(string subtitle) 
    {   
        // Fetched again here so the call works even before this object's Start or OnEnable has
        // run.
        subText = GetComponent<Text>();
        languageManager = LanguageManager.Instance;

        currentText = subtitle;

        if(languageManager.HasKey(subtitle)) {
            subText.text = LanguageManager.Instance.GetTextValue(subtitle);
        } else {
            subText.text = subtitle;
        }
    }

}
