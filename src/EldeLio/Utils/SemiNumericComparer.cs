/*
 * Uses the same ordering as SemiDecimalComparer, but "numeric" here means parseable as Int32. So
 * "1.5" is treated as text and sorts after every integer string.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Utils
{
    public class SemiNumericComparer: IComparer<string>
    {
        public int Compare(String s1, String s2)
        {
            return CompareNumStrings(s1, s2);
        }

        /// <summary>
        /// This method is static so callers can compare without creating a comparer, and Compare
        /// simply forwards to it.
        /// </summary>
        public static int CompareNumStrings(String s1, String s2)
        {
                
            if (IsNumeric(s1) && IsNumeric(s2))
            {
                if (Convert.ToInt32(s1) > Convert.ToInt32(s2)) return 1;
                if (Convert.ToInt32(s1) < Convert.ToInt32(s2)) return -1;
                if (Convert.ToInt32(s1) == Convert.ToInt32(s2)) return 0;
            }
                
            if (IsNumeric(s1) && !IsNumeric(s2))
                return -1;
                
            if (!IsNumeric(s1) && IsNumeric(s2))
                return 1;
                
            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A value outside the Int32 range raises OverflowException rather than returning false,
        /// because only FormatException is caught. A null value throws from ToString.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            try
            {
                Convert.ToInt32(value.ToString());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
