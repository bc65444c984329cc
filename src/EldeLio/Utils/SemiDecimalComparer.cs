/*
 * Orders strings so that those parseable as decimals come first, sorted by numeric value, and all
 * others follow in case-insensitive ordinal order. For example, "10" sorts after "9", and "abc"
 * sorts after both.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Utils
{
    public class SemiDecimalComparer: IComparer<string>
    {
        public int Compare(String s1, String s2)
        { 
            if (IsNumeric(s1) && IsNumeric(s2)) {
                if (Convert.ToDecimal(s1) > Convert.ToDecimal(s2))
                    return 1;

                if (Convert.ToDecimal(s1) < Convert.ToDecimal(s2))
                    return -1;

                if (Convert.ToDecimal(s1) == Convert.ToDecimal(s2))
                    return 0;
            }
            if (IsNumeric(s1) && !IsNumeric(s2))
                return -1;

            if (!IsNumeric(s1) && IsNumeric(s2))
                return 1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Parses with the current culture. Only FormatException maps to false, so an
        /// OverflowException propagates, and a null value throws from ToString.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            try
            {
                Convert.ToDecimal(value.ToString());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
