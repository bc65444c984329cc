using System;
using System.Collections.Generic;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;

namespace EldeLio.Smi
{
    public static class SmiUtils
    {
        /// <summary>
        /// Finds Result Item by a given key
        /// </summary>
        /// <param name="results"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static SmiTestResultItem FindResultItem(List<SmiTestResultItem> results, string key)
        {
            SmiTestResultItem resultItem = null;
            foreach (var res in results)
            {
                // The match ignores case and returns the first hit. A null key or null res.Key
                // throws here.
                if (key.ToUpper().Equals(res.Key.ToUpper()))
                {
                    resultItem = res;
                    break;
                }
            }
            return resultItem;
        }

        /// <summary>
        /// Finds the result value by a key. Note that
        /// the formatting is applied if the value is not expandable
        /// </summary>
        /// <param name="results"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <param name="isCelsius"></param>
        /// <returns></returns>
        public static string FindResultValue(List<SmiTestResultItem> results,
            string key, string defaultValue, bool isCelsius)
        {
            string res = defaultValue;
            SmiTestResultItem resItem = FindResultItem(results, key);
            if (resItem != null)
            {
                // A found item's formatted value always replaces the default, even if that value
                // is empty.
                res = resItem.GetFormattedValue(isCelsius);
            }
            return res;
        }

        /// <summary>
        /// Expands variables in the result string with values of referenced results
        /// </summary>
        /// <param name="results"></param>
        /// <param name="isCelsius"></param>
        public static void ExpandResultVariables(List<SmiTestResultItem> results,
            bool isCelsius)
        {
            foreach (var resItem in results)
            {
                int fromIndex = 0;
                bool more = true;
                while (more)
                {
                    more = false;

                    // Value is re-read on every pass because the previous substitution rewrote it.
                    string value = resItem.Value;
                    if (value == null)
                        break;

                    // A token runs from one '#' to the next '#'. An unknown key becomes "<?>", and
                    // an odd trailing '#' ends the scan.
                    int leftInd = value.IndexOf('#', fromIndex);
                    if (leftInd >= 0)
                    {
                        int rightInd = value.IndexOf('#', leftInd + 1);
                        if (rightInd >= 0)
                        {
                            string varKey = value.Substring(leftInd + 1, rightInd - leftInd - 1);
                            string res = FindResultValue(results, varKey, "<?>", isCelsius);
                            string left = StrUtils.Left(value, leftInd);
                            string right = StrUtils.From(value, rightInd + 1);

                            resItem.Value = left + res + right;
                            // The scan resumes just after the substituted text, so any '#' signs
                            // inside that text are left as they are.
                            fromIndex = resItem.Value.Length - right.Length;
                            more = true;
                        }
                    }
                }
            }
        }

    }

}
