/*
 * String helpers for joining URLs, clipping substrings, and parsing text into numbers, dates and
 * booleans, falling back to a caller's default. They also convert hex both ways, pack and unpack
 * version numbers, build duration and clock labels, dump bytes as UTF-8, printable text or hex,
 * and summarize comma lists. Every method is static and independent. The only shared state is the
 * fixed hex-digit table that Bytes2HexString reads. SecondsToLabel(long) uses TwoDigit for
 * zero-padding.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;

namespace EldeLio.Utils {
    public static class StrUtils {
        /// <summary>
        /// Joins two URL parts with exactly one '/' between them by stripping trailing slashes or
        /// backslashes from the first and leading ones from the second, so "a/" and "\b" give
        /// "a/b". An empty part returns the other one untouched, with no trimming.
        /// </summary>
        public static string UrlCombine(string url1, string url2) {
            if (url1.Length == 0) {
                return url2;
            }

            if (url2.Length == 0) {
                return url1;
            }

            url1 = url1.TrimEnd('/', '\\');
            url2 = url2.TrimStart('/', '\\');

            return string.Format("{0}/{1}", url1, url2);
        }

        /// <summary>
        /// Cuts the string to its first maxLength characters, so ("abcdef", 3) gives "abc". Shorter
        /// strings come back as they are.
        /// </summary>
        public static string Truncate(string value, int maxLength) {
            if (value.Length > maxLength) {
                return value.Substring(0, maxLength);
            }
            return value;
        }

        /// <summary>
        /// Reads two hex digits per byte, left-padding an odd-length string with '0' so "ABC" is
        /// read as "0ABC" and gives {0x0A, 0xBC}. If a pair fails to parse, the catch ends the loop
        /// and that byte and all later ones stay 0.
        /// </summary>
        public static Byte[] CvtHexStringToByteArray(string hexString) {
            if (hexString.Length % 2 != 0) {
                hexString = "0" + hexString;
            }
            var returnBytes = new Byte[hexString.Length / 2];
            try {
                for (int i = 0; i < returnBytes.Length; i++) {
                    var theByte = hexString.Substring(i*2, 2);
                    returnBytes[i] = Byte.Parse(theByte, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
            } catch (Exception) {
            }
                        
            return returnBytes;
        }

        /// <summary>
        /// This group of CvtStrTo* parsers returns dftValue for null, empty, malformed or
        /// out-of-range text, so callers never see an exception. The numeric TryParse calls use the
        /// current culture's number format.
        /// </summary>
        public static int CvtStrToInt(this string text, int dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
                        
            int value;
            if(! int.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        public static decimal CvtStrToDecimal(string text, decimal dftValue) {

            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }

            decimal value;
            if(! decimal.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        public static float CvtStrToFloat(this string text, float dftValue) {

            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }

            float value;
            if(! float.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        public static double CvtStrToDouble(this string text, double dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
            
            double value;
            if(! double.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        public static short CvtStrToShort(string text, short dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
            
            short value;
            if(! short.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        /// <summary>
        /// Byte.TryParse accepts only 0..255, so "256" or "-1" give dftValue.
        /// </summary>
        public static byte CvtStrToByte(string text, byte dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
            
            byte value;
            if(! byte.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        public static long CvtStrToLong(this string text, long dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
            
            long value;
            if(! long.TryParse(text, out value)) {
                return dftValue;
            }
            
            return value;
        }

        /// <summary>
        /// Convert.ToDateTime parses with the current culture. Any exception leaves value at
        /// dftValue, which is then returned.
        /// </summary>
        public static DateTime CvtStrToDateTime(string text, DateTime dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
                        
            DateTime value = dftValue;
            try {
                value = Convert.ToDateTime(text);
            } catch {
            }
            
            return value;
        }

        /// <summary>
        /// Accepts "1" and "0", then "yes" and "no" in any letter case via ToUpper, before handing
        /// off to Boolean.TryParse. TryParse takes "true" and "false" case-insensitively. Anything
        /// else, such as "y", returns dftValue.
        /// </summary>
        public static Boolean CvtStrToBool(string text, Boolean dftValue) {
            
            if (string.IsNullOrEmpty(text)) {
                return dftValue;
            }
            
            if (text.Equals("1")) {
                return true;
            }
            if (text.Equals("0")) {
                return false;
            }
            if (text.ToUpper().Equals("YES")) {
                return true;
            }
            if (text.ToUpper().Equals("NO")) {
                return false;
            }
                        
            Boolean result;
            if (!Boolean.TryParse(text, out result)) {
                return dftValue;
            }
            
            return result;
        }

        /// <summary>
        /// An optional "0x" or "0X" prefix is dropped before parsing, so "0x1F" gives 31. Because
        /// HexNumber parses as two's complement, "FFFFFFFF" gives -1. Any parse failure returns
        /// defaultVaue.
        /// </summary>
        public static int CvtHex2Int(string value, int defaultVaue = 0) {
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) {
                value = value.Substring(2);
            }
            try {
                return int.Parse(value, NumberStyles.HexNumber);
            } catch {
                return defaultVaue;
            }
        }

        /// <summary>
        /// Same prefix handling as CvtHex2Int, but into an unsigned 64-bit value, so up to 16 hex
        /// digits fit.
        /// </summary>
        public static ulong CvtHex2Long(string value, ulong defaultVaue = 0) {
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) {
                value = value.Substring(2);
            }
            try {
                return ulong.Parse(value, NumberStyles.HexNumber);
            } catch {
                return defaultVaue;
            }
        }

        /// <summary>
        /// Pads to the full width of the boxed type: 2 digits for byte, 4 for short/ushort, 8 for
        /// int/uint and 16 for long/ulong. So (short)-1 gives "FFFF". Any other type, including
        /// sbyte, yields an empty string.
        /// </summary>
        public static string CvtIntToHex<T>(T value) {
            var displayAs = string.Empty;
            if (value is byte) {
                displayAs = string.Format("{0:X2}", value);
            } else if ((value is short) || (value is ushort)) {
                displayAs = string.Format("{0:X4}", value);
            } else if ((value is int) || (value is uint)) {
                displayAs = string.Format("{0:X8}", value);
            } else if ((value is long) || (value is ulong)) {
                displayAs = string.Format("{0:X16}", value);
            }
                        
            return displayAs;
        }

        /// <summary>
        /// Unpacks a version where bits 24-31 hold major, 16-23 minor and 0-15 build, so 0x01020003
        /// gives "1.2.3". CodeVersionToInt builds the same layout.
        /// </summary>
        public static string CodeVersionToString(int vsn) {
            var vsnMajor = (vsn >> 24) & 0xFF;
            var vsnMinor = (vsn >> 16) & 0xFF;
            var vsnBuild = vsn & 0xFFFF;

            return string.Format("{0}.{1}.{2}", vsnMajor, vsnMinor, vsnBuild);
        }
                
        /// <summary>
        /// Uses a different layout from CodeVersionToString: one byte each for major (bits 16-23),
        /// minor (8-15) and build (0-7), so 0x010203 gives "1.2.3". A null version gives "unk".
        /// </summary>
        public static string GetGatewayBleVersionLabel(int? bleVersion) {
            if (! bleVersion.HasValue) {
                return "unk";
            }
            var major = ((bleVersion.GetValueOrDefault() & 0x00FF0000) >> 16);
            var minor = ((bleVersion.GetValueOrDefault() & 0x0000FF00) >> 8);
            var build = bleVersion.GetValueOrDefault() & 0x000000FF;
            return string.Format("{0}.{1}.{2}", major, minor, build);
        }

        /// <summary>
        /// Inverse of CodeVersionToString. It only round-trips when build fits in 16 bits and minor
        /// in 8, because larger values spill into the next field.
        /// </summary>
        public static int CodeVersionToInt(int vsnMajor, int vsnMinor, int vsnBuild) {
            return (vsnMajor << 24) + (vsnMinor << 16) + vsnBuild;
        }

        public static string TwoDigit(long d) {
            return d.ToString("00");
        }

        /// <summary>
        /// Shows only the two largest non-zero units, so 1 day 3 h 20 m gives "1d 3h". Minutes
        /// without seconds show alone, as "5m". The second unit is made absolute so a negative span
        /// reads "-1d 3h" rather than "-1d -3h".
        /// </summary>
        public static string TimeToCompactLabel(TimeSpan span) {
            if(span.Days != 0) {
                return string.Format("{0:d}d {1:d}h", span.Days, Math.Abs(span.Hours));
            }
            if(span.Hours != 0) {
                return string.Format("{0:d}h {1:d}m", span.Hours, Math.Abs(span.Minutes));
            }
            if(span.Minutes != 0) {
                if(span.Seconds != 0) {
                    return string.Format("{0:d}m {1:d}s", span.Minutes, Math.Abs(span.Seconds));
                } else {
                    return string.Format("{0:d}m", span.Minutes);
                }
            }
            return string.Format("{0:d}s", span.Seconds);
        }

        /// <summary>
        /// Wraps the minute count into the range 0..1440 by whole days, so -30 becomes 1410 and
        /// shows "23:30". Exactly 1440 is not wrapped, but the hh format drops the day and shows
        /// "00:00".
        /// </summary>
        public static string MinutesToTimeLabel(int mins) {
            while(mins < 0) {
                mins += 24*60;
            }
            while(mins > 24*60) {
                mins -= 24*60;
            }
            var time = new TimeSpan(0, mins, 0);
            return time.ToString(@"hh\:mm");
        }

        /// <summary>
        /// Splits minutes into hours and the remainder and leaves out zero parts, so 125 gives "2h
        /// 5 min", 60 gives "1h" and 0 gives "0 min". Negative input keeps the sign on both parts,
        /// as in "-2h -5 min".
        /// </summary>
        public static string MinutesToCompactLabel(int mins) {
            int hours = mins / 60;
            int minutes = mins % 60;

            var sb = new StringBuilder();
            if(hours != 0) {
                sb.Append(hours).Append("h");
            }
            if(minutes != 0) {
                if(sb.Length > 0) {
                    sb.Append(" ");
                }
                sb.Append(minutes).Append(" min");
            }
            if(sb.Length == 0) {
                sb.Append("0 min");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Formats as h:mm:ss with hours unpadded, so 3725 gives "1:02:05". A negative value gets a
        /// leading "-" and is then formatted from its magnitude.
        /// </summary>
        public static string SecondsToLabel(long seconds) {
            var sb = new StringBuilder();
            if(seconds < 0) {
                sb.Append("-");
                seconds = -seconds;
            }
            long s2 = seconds;
            int mins = 0;
            int hours = 0;
            // Counts minutes by repeated subtraction, taking up to two minutes per pass. Minutes
            // roll into hours whenever they reach 60, which holds them below 60 at the end.
            while(s2 >= 60) {
                s2 -= 60;
                mins++;
                if(s2 >= 60) {
                    s2 -= 60;
                    mins++;
                }
                if(mins >= 60) {
                    mins -= 60;
                    hours++;
                }
            }
            sb.Append(hours);
            sb.Append(":");
            sb.Append(TwoDigit(mins));
            sb.Append(":");
            sb.Append(TwoDigit(s2));
            return sb.ToString();
        }

        /// <summary>
        /// Builds "HH:mm" with an optional ":ss" tail. A day count and a space are prefixed only
        /// when the total is strictly more than one day: 90061 s gives "1 01:01:01", while exactly
        /// 86400 s gives "00:00".
        /// </summary>
        public static string SecondsToLabel(int seconds, bool showSeconds) {
            var sb = new StringBuilder();
            var time = new TimeSpan(0, 0, seconds);
            if (time.TotalDays > 1) {
                sb.Append(((int)time.TotalDays).ToString() + " ");
            }
            sb.Append(string.Format("{0:00}:{1:00}", time.Hours, time.Minutes));
            if (showSeconds) {
                sb.Append(string.Format(":{0:00}", time.Seconds));
            }
            return sb.ToString();
        }

        public static byte[] StringToBytes(string text) {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// A null array gives an empty string instead of an exception.
        /// </summary>
        public static string BytesToString(byte[] bytes) {
            if (bytes == null) {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Dumps the first cnt bytes, clamped to the array length. Printable ASCII 32..126 is kept
        /// and any other byte becomes '.', so {0x41, 0x00} gives "A.".
        /// </summary>
        public static string Bytes2PrintableString(byte[] bytes, int cnt) {
            if (bytes == null) {
                return "";
            }
            if (cnt > bytes.Length) {
                cnt = bytes.Length;
            }
            var sb = new StringBuilder(cnt);

            for (var j = 0; j < cnt; j++) {
                if(bytes[j] >= 32 && bytes[j] <= 126) {
                    sb.Append((char)bytes[j]);
                } else {
                    sb.Append('.');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uppercase hex digits indexed by nibble value, used by Bytes2HexString.
        /// </summary>
        static char[] m_hexChar = new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A','B', 'C', 'D', 'E', 'F'};

        /// <summary>
        /// Writes each byte as two uppercase digits, high nibble first, and puts the separator only
        /// between bytes, so {0x0A, 0xFF} with ":" gives "0A:FF". A null array gives "".
        /// </summary>
        public static string Bytes2HexString(Byte[] b, string separator) {
            if (b != null) {
                var result = new StringBuilder(b.Length * 2);

                for (var i = 0; i < b.Length; i++) {
                    result.Append(m_hexChar[(b[i] & 0xf0) >> 4]);
                    result.Append(m_hexChar[b[i] & 0x0f]);
                    if (! string.IsNullOrEmpty(separator) && i < b.Length-1) {
                        result.Append(separator);
                    }
                }
                return result.ToString();
            }
            return "";
        }

        /// <summary>
        /// Left, Right and From treat a negative count as its absolute value and a null text as "".
        /// A count at or beyond the length returns the whole text from Left and Right, but "" from
        /// From.
        /// </summary>
        public static string Left(this string text, int length) {
            var result = "";
            if(text != null) {
                if(length < 0) {
                    length = -length;
                }
                if(length >= text.Length) {
                    result = text;
                } else {
                    result = text.Substring(0, length);
                }
            }
            return result;
        }

        public static string Right(string text, int length) {
            var result = "";
            if (text != null) {
                if(length < 0) {
                    length = -length;
                }
                if(length >= text.Length) {
                    result = text;
                } else {
                    result = text.Substring(text.Length - length);
                }
            }
            return result;
        }

        public static string From(string text, int offset) {
            var result = "";
            if (text != null) {
                if(offset < 0) {
                    offset = -offset;
                }
                if (offset >= text.Length) {
                    result = "";
                } else {
                    result = text.Substring(offset);
                }
            }
            return result;
        }

        /// <summary>
        /// Puts a space before each uppercase letter after the first and lowercases every letter
        /// after the first, so "ThermalStateOk" gives "Thermal state ok".
        /// </summary>
        public static string CamelStringToSentence(string camel) {
            if(string.IsNullOrEmpty(camel)) {
                return string.Empty;
            }
            var sentence = new StringBuilder();
            sentence.Append(camel[0]);
            for(int i=1; i<camel.Length; i++) {
                if(Char.IsUpper(camel[i])) {
                    sentence.Append(' ');
                }
                sentence.Append(Char.ToLower(camel[i]));
            }
            return sentence.ToString();
        }

        /// <summary>
        /// Counts the comma-separated tokens, skipping blank ones. A single distinct token is
        /// returned bare, so "a,a" gives "a". Otherwise the result is "key(count)" pairs in sorted
        /// key order, so "b,a,b" gives "a(1), b(2)", or the original text when returnCounts is
        /// false.
        /// </summary>
        public static string UniqueTokensSummary(string text, bool returnCounts=true) {
            if(string.IsNullOrEmpty(text)) {
                return "";
            }
            var tokens = text.Split(',');
            if(tokens.Length == 0) {
                return "";
            }

            var notDupes = new SortedDictionary<string, int>();
            foreach(var token in tokens) {
                // Blankness is checked on the trimmed token, but the untrimmed token is used as
                // the key, so "a" and " a" count separately.
                if (!string.IsNullOrEmpty(token.Trim())) {
                    if(! notDupes.ContainsKey(token)) {
                        notDupes.Add(token, 0);
                    }
                    notDupes[token]++;
                }
            }
            if(notDupes.Count == 0) {
                return "";
            }

            int itemsWithValue = 0;
            var lastKeyWithValue = "";
            // Every stored count is at least 1, so itemsWithValue equals notDupes.Count here.
            foreach(var kvp in notDupes) {
                if(kvp.Value > 0) {
                    itemsWithValue++;
                    lastKeyWithValue = kvp.Key;
                }
            }
            if(itemsWithValue == 1) {
                return lastKeyWithValue;
            }

            if(returnCounts) {
                var sb = new StringBuilder();
                foreach(var kvp in notDupes) {
                    if(sb.Length > 0) {
                        sb.Append(", ");
                    }
                    sb.Append(kvp.Key).Append("(").Append(kvp.Value).Append(")");
                }
                return sb.ToString();
            } else {
                return text;
            }
        }

        /// <summary>
        /// Maps a 24-hour value to a 12-hour label in which 0 is "12:00 AM" and 12 is "12:00 PM".
        /// Values above 23 give "??".
        /// </summary>
        public static string ConvertHourToStringFormat(byte hour) {
            switch(hour) {
            case 0:
                return "12:00 AM";
            case 1:
                return "1:00 AM";
            case 2:
                return "2:00 AM";
            case 3:
                return "3:00 AM";
            case 4:
                return "4:00 AM";
            case 5:
                return "5:00 AM";
            case 6:
                return "6:00 AM";
            case 7:
                return "7:00 AM";
            case 8:
                return "8:00 AM";
            case 9:
                return "9:00 AM";
            case 10:
                return "10:00 AM";
            case 11:
                return "11:00 AM";
            case 12:
                return "12:00 PM";
            case 13:
                return "1:00 PM";
            case 14:
                return "2:00 PM";
            case 15:
                return "3:00 PM";
            case 16:
                return "4:00 PM";
            case 17:
                return "5:00 PM";
            case 18:
                return "6:00 PM";
            case 19:
                return "7:00 PM";
            case 20:
                return "8:00 PM";
            case 21:
                return "9:00 PM";
            case 22:
                return "10:00 PM";
            case 23:
                return "11:00 PM";
            default:
                return "??";
            }
        }

        /// <summary>
        /// Replaces every marker, "|" by default, with the platform newline. Null, empty or
        /// whitespace-only text is returned unchanged.
        /// </summary>
        public static string AddNewLines(this string text, string marker = "|") {
            if (string.IsNullOrWhiteSpace(text)) {
                return text;
            }
            return text.Replace(marker, Environment.NewLine);
        }

    }
}
