/*
 * Static message table keyed first by language byte and then by message key. AddEntry trims the
 * key, turns each literal backslash-n into a newline, and keeps the first value when a key
 * repeats. M returns the stored text when found; otherwise it returns the default message,
 * prefixed with "!!!" when SignalErrors is set. When LogErrors is set, duplicate keys and missing
 * languages or messages are written to the console. The overloads without a language byte use
 * language 0, and Initialize clears every language.
 */
using System.Collections.Generic;
using System;
namespace EldeLio.Utils {
    public static class Xlt {

        static readonly Dictionary<byte, Dictionary<string, string>> m_xltDict;

        static Xlt() {
            m_xltDict = new Dictionary<byte, Dictionary<string, string>>();
            LogErrors = false;
            SignalErrors = false;
        }

        public static bool LogErrors { get; set; }
        public static bool SignalErrors { get; set; }

        public static void Initialize() {
            m_xltDict.Clear();
        }

        public static void AddEntry(byte languageId, string key, string value) {
            key = key.Trim();
            if(! m_xltDict.ContainsKey(languageId)) {
                m_xltDict.Add(languageId, new Dictionary<string, string>());
            }
            if(m_xltDict.ContainsKey(languageId)) {
                var subDict = m_xltDict[languageId];
                if(! subDict.ContainsKey(key)) {
                    subDict.Add(key, value.Replace("\\n", "\n"));
                    m_xltDict[languageId] = subDict;
                } else {
                    if(LogErrors) {
                        Console.WriteLine("Key dupe: " + key);
                    }
                }
            }
        }

        public static void AddEntry(string key, string value) {
            AddEntry(0, key, value);
        }

        /// <summary>
        /// The key is looked up as given, without trimming, while AddEntry stores trimmed keys, so
        /// a padded key finds no entry.
        /// </summary>
        public static string M(byte languageDefault, string key, string defaultMsg) {
            if(m_xltDict.ContainsKey(languageDefault)) {
                var subDict = m_xltDict[languageDefault];
                if(subDict.ContainsKey(key)) {
                    return subDict[key];
                } else {
                    if(LogErrors) {
                        Console.WriteLine("Xlt missing message {0} in lang {1}", key, languageDefault);
                    }
                }
            } else {
                if(LogErrors) {
                    Console.WriteLine("Xlt missing language " + languageDefault);
                }
            }
            return (SignalErrors ? "!!!" : "") + defaultMsg;
        }

        public static string M(string key, string defaultMsg) {
            return M(0, key, defaultMsg);
        }
    }
}
