using System;
using System.Globalization;

namespace EldeLio.Utils
{
    /// <summary>
    /// Reads values out of "key=value;key=value" strings, such as HBTempSettings.ToDbConfigString
    /// writes, and out of header texts such as Set-Cookie.
    /// </summary>
    public static class ParamString
    {
        public static int GetParseValue(string s, string key, int dflt)
        {
            int value;
            string text = GetValue(s, key);
            if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return dflt;
        }

        /// <summary>
        /// The number is read in the current culture, as ToDbConfigString writes it, else in the
        /// invariant culture.
        /// </summary>
        public static float GetParseValue(string s, string key, float dflt)
        {
            float value;
            string text = GetValue(s, key);
            if (text != null &&
                (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ||
                 float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)))
            {
                return value;
            }
            return dflt;
        }

        /// <summary>
        /// The text after the first occurrence of prefix, up to the terminator or the end. For
        /// example ("A=1; JSESSIONID=xy; Path=/", "JSESSIONID=", ';') gives "xy". Empty when the
        /// prefix is not there.
        /// </summary>
        public static string GetValueStartingWith(string text, string prefix, char terminator)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(prefix))
            {
                return string.Empty;
            }

            int start = text.IndexOf(prefix, StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            start += prefix.Length;

            int end = text.IndexOf(terminator, start);
            return (end < 0) ? text.Substring(start) : text.Substring(start, end - start);
        }

        // The value of key (names compare case-insensitively), or null when it is not there.
        private static string GetValue(string s, string key)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(key))
            {
                return null;
            }

            foreach (string pair in s.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && string.Equals(pair.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Substring(eq + 1).Trim();
                }
            }
            return null;
        }
    }
}
