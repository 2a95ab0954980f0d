/*
 * Stores the chosen language in a small text file under a config directory and merges translation
 * tables into one shared key-to-text map. LoadLanguageType must run before SaveLanguageType,
 * because it records the directory that saving writes to. It must also run before Load, because
 * the language decides which column Load reads. A table loaded later overwrites texts that share
 * its keys.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MVVM
{
    /// <summary>
    /// Holds the chosen language and the texts of the loaded tables (Lang\&lt;table&gt;.txt beside the
    /// program: key, Chinese and English text separated by tabs). A missing key gives the key itself.
    /// </summary>
    public static class LanguageManager
    {
        const string ConstLanguageFile = "Language.txt";

        static readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        static string _configDir;

        public static ELanguage LanguageType { get; set; }

        public static void LoadLanguageType(string configDir)
        {
            _configDir = configDir;
            var file = Path.Combine(configDir, ConstLanguageFile);
            ELanguage type;
            // If the file is absent or its trimmed text does not parse as an ELanguage, the enum's
            // default value is used.
            LanguageType = File.Exists(file) && Enum.TryParse(File.ReadAllText(file).Trim(), out type) ? type : default(ELanguage);
        }

        public static void SaveLanguageType()
        {
            Directory.CreateDirectory(_configDir);
            File.WriteAllText(Path.Combine(_configDir, ConstLanguageFile), LanguageType.ToString());
        }

        public static void Load(string table)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", table + ".txt");
            // Column 0 holds the key, so the enum value plus one picks the text column: value 0
            // reads column 1 and value 1 reads column 2.
            var column = 1 + (int)LanguageType;
            foreach (var line in File.ReadAllLines(file))
            {
                var cells = line.Split('\t');
                // Comment lines and lines too short for this language's column are skipped, so
                // their keys keep any earlier text or fall back to the key.
                if (line.StartsWith("#") || cells.Length <= column)
                {
                    continue;
                }
                _texts[cells[0]] = cells[column];
            }
        }

        public static string GetValue(string key)
        {
            string value;
            return _texts.TryGetValue(key, out value) ? value : key;
        }

        public static string GetValue(string key, string prefix)
        {
            // The prefix is joined in front of the key, so prefix "Menu." with key "Open" looks up
            // "Menu.Open".
            return GetValue(prefix + key);
        }

        public static void GetValues(string[] keys, string[] values)
        {
            GetValues(keys, values, "");
        }

        public static void GetValues(string[] keys, string[] values, string prefix)
        {
            // values must be at least as long as keys, and each slot i receives the text for
            // keys[i].
            for (int i = 0; i < keys.Length; i++)
            {
                values[i] = GetValue(keys[i], prefix);
            }
        }

        /// <summary>
        /// Runs each registration of localized property texts; call it after the tables are loaded.
        /// </summary>
        public static void LoadCTD(List<Action> listCTD)
        {
            foreach (var ctd in listCTD)
            {
                ctd();
            }
        }
    }
}
