// A small working replacement for the Smart Localization asset: the language manager that the
// game's scripts use (SetUIText, SetText, SetLanguage, ListIterator, ChangeSubtitle,
// SetImageByLanguage, PlayZalrorioVideoScript). It reads the languages from plain text files shipped
// with the game, one a language, at <program folder>/Resources/Languages/<code>.txt:
//   lines starting with '#' and blank lines are ignored;
//   the first other line is the language's English name, the second its native name;
//   every following line is key=value (split at the first '='; the value runs to the end of the line).
// The files are UTF-8. The language code is the file's name without ".txt".

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;

        /// <summary>The one manager of the process, created on first use. Creating it loads the
        /// machine's UI language when supported, else "en" (else the first supported language), so
        /// that CurrentlyLoadedCulture is set before any ChangeLanguage call.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new LanguageManager();
                return instance;
            }
        }

        /// <summary>Raised by every ChangeLanguage call that loads a supported language (also when it
        /// is the language already loaded), after the language has been loaded.</summary>
        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The language loaded now.</summary>
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        readonly string languagesFolder;
        readonly List<SmartCultureInfo> supportedLanguages = new List<SmartCultureInfo>();
        readonly Dictionary<string, Dictionary<string, string>> textsByLanguage =
            new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> currentTexts;

        LanguageManager()
        {
            languagesFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
            if (!Directory.Exists(languagesFolder))
                throw new DirectoryNotFoundException(
                    "SmartLocalization: no language data at " + languagesFolder +
                    " (the game ships Resources/Languages/<code>.txt beside the program)");

            string[] files = Directory.GetFiles(languagesFolder, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
                ReadLanguageFile(file);
            if (supportedLanguages.Count == 0)
                throw new FileNotFoundException("SmartLocalization: no language files in " + languagesFolder);

            SmartCultureInfo start = GetSupportedSystemLanguage();
            if (start == null)
                start = Find("en") ?? supportedLanguages[0];
            Load(start);
        }

        void ReadLanguageFile(string file)
        {
            string code = Path.GetFileNameWithoutExtension(file);
            string englishName = null;
            string nativeName = null;
            var texts = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string rawLine in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                    continue;
                if (englishName == null) { englishName = line.Trim(); continue; }
                if (nativeName == null) { nativeName = line.Trim(); continue; }
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    throw new FormatException("SmartLocalization: " + file + ": expected key=value, got \"" + line + "\"");
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
            if (nativeName == null)
                throw new FormatException("SmartLocalization: " + file + ": the first two lines must be the English and native names");
            supportedLanguages.Add(new SmartCultureInfo(code, englishName, nativeName));
            textsByLanguage[code] = texts;
        }

        SmartCultureInfo Find(string languageCode)
        {
            if (languageCode == null)
                return null;
            foreach (SmartCultureInfo culture in supportedLanguages)
                if (culture.languageCode == languageCode)
                    return culture;
            return null;
        }

        void Load(SmartCultureInfo culture)
        {
            CurrentlyLoadedCulture = culture;
            currentTexts = textsByLanguage[culture.languageCode];
        }

        /// <summary>Loads the language with this code and raises OnChangeLanguage. An unsupported
        /// (or null) code changes nothing and raises nothing.</summary>
        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null)
                return;
            Load(culture);
            ChangeLanguageEventHandler handlers = OnChangeLanguage;
            if (handlers != null)
                handlers(this);
        }

        /// <summary>Whether a data file for this language code ships with the game.</summary>
        public bool IsLanguageSupported(string languageCode)
        {
            return Find(languageCode) != null;
        }

        /// <summary>The machine's UI language (CultureInfo.CurrentUICulture, two-letter code) when
        /// it is supported, else null. Read anew on every call.</summary>
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            return Find(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>Every supported language, ordered by language code.</summary>
        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(supportedLanguages);
        }

        /// <summary>Whether the loaded language has a text for this key (false for null).</summary>
        public bool HasKey(string key)
        {
            return key != null && currentTexts.ContainsKey(key);
        }

        /// <summary>The loaded language's text for this key, or null when it has none.</summary>
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && currentTexts.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
