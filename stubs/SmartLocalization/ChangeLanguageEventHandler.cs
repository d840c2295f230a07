// A small working replacement for the Smart Localization asset: the type of
// LanguageManager.OnChangeLanguage, as the callers' handlers declare it
// (void UpdateText(LanguageManager manager)).

namespace SmartLocalization
{
    /// <summary>Called after a language has been loaded; the argument is the manager that loaded it.</summary>
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
