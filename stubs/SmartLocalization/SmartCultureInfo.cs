// A small working replacement for the Smart Localization asset: the description of one language
// that the game ships (read from the first lines of its Resources/Languages/<code>.txt file).

namespace SmartLocalization
{
    /// <summary>One supported language. The callers read these three fields.</summary>
    public class SmartCultureInfo
    {
        /// <summary>Two-letter language code, the data file's name ("en", "fi", "sv").</summary>
        public string languageCode;
        /// <summary>The language's name in English ("Finnish").</summary>
        public string englishName;
        /// <summary>The language's name in itself ("suomi").</summary>
        public string nativeName;

        public SmartCultureInfo(string languageCode, string englishName, string nativeName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
        }
    }
}
