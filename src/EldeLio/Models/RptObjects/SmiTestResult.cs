/*
 * Holds the outcome of one temperature test as an ordered list of keyed string values, each tagged
 * with bit flags for its type and how it is shown. The AddResult methods turn a value into text,
 * set the matching type bit and add the caller's flags. SmiTestResultItem.GetFormattedValue later
 * turns that text back into a display label, guided by the same bits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class SmiTestResult
    {
        public enum ETestResult { NotRun, Passed, Failed }

        /// <summary>
        /// Items keep the order in which they were added. A key may appear more than once, since
        /// nothing checks for duplicates.
        /// </summary>
        public List<SmiTestResultItem> ResultValues;

        public SmiTestTemperature SmiTestUsed { get; set; }
        public ETestResult TestResult { get; set; }
        public Int32 DictKey { get; set; }

        public SmiTestResult()
        {
            TestResult = ETestResult.NotRun;
            ResultValues = new List<SmiTestResultItem>();
        }

        public void AddResultTemperature(string key, float value, uint flags = 0)
        {
            // The "0.0" pattern uses the current culture, so the decimal separator can differ from
            // the invariant culture used for integers.
            SmiTestResultItem ii = new SmiTestResultItem(key, value.ToString("0.0"));
            ii.Flags += SmiTestResultItem.Temperature;
            // Flags are combined by addition, so each bit must be added only once. A bit already
            // set carries into the next one: 0x0080 + 0x0080 gives 0x0100.
            ii.Flags += flags;
            ResultValues.Add(ii);
        }

        public void AddResultBoolean(string key, bool value, uint flags = 0)
        {
            SmiTestResultItem ii = new SmiTestResultItem(key, value ? "1" : "0");
            ii.Flags += SmiTestResultItem.Boolean;
            ii.Flags += flags;
            ResultValues.Add(ii);
        }

        public void AddResultInteger(string key, int value, uint flags = 0)
        {
            SmiTestResultItem ii = new SmiTestResultItem(key, value.ToString(CultureInfo.InvariantCulture));
            ii.Flags += SmiTestResultItem.Integer;
            ii.Flags += flags;
            ResultValues.Add(ii);
        }

        public void AddResultString(string key, string value, uint flags = 0)
        {
            SmiTestResultItem ii = new SmiTestResultItem(key, value);
            ii.Flags += SmiTestResultItem.Text;
            ii.Flags += flags;
            ResultValues.Add(ii);
        }

        public void AddResultDateTime(string key, DateTime value, uint flags = 0)
        {
            // The "s" pattern gives a sortable, culture-independent yyyy-MM-ddTHH:mm:ss form with
            // no time zone.
            SmiTestResultItem ii = new SmiTestResultItem(key, value.ToString("s"));
            ii.Flags += SmiTestResultItem.DateTime;
            ii.Flags += flags;
            ResultValues.Add(ii);
        }
    }

    public class SmiTestResultItem
    {
        /// <summary>
        /// Each constant is a single bit, so any mix of them fits in one uint and IsFlagSet can
        /// test each one.
        /// </summary>
        public const uint Temperature = 0x0001;
        public const uint DateTime = 0x0002;
        public const uint Hidden = 0x0004;
        public const uint IsRegulation = 0x0008;
        public const uint Integer = 0x0010;
        public const uint InputParameter = 0x0020;
        public const uint Boolean = 0x0040;
        public const uint Text = 0x0080;
        public const uint Calculated = 0x0100;
        public const uint TimeMins = 0x0200;

        public string Key { get; set; }
        public string Value { get; set; }
        public uint Flags { get; set; }

        public SmiTestResultItem(string key, string value)
        {
            Key = key;
            Value = value;
            Flags = 0;
        }
        /// <summary>
        /// Returns true if any bit of flag is set, so a mask of several bits matches when just one
        /// of them is present.
        /// </summary>
        public bool IsFlagSet(uint flag)
        {
            return ((Flags & flag) != 0);
        }

        /// <summary>
        /// Only the first matching kind is applied, in the order Temperature, TimeMins, DateTime.
        /// An item with none of these bits returns Value unchanged.
        /// </summary>
        public string GetFormattedValue(bool isCelsius, TimeSpan? utcOffset = null)
        {
            string result = Value;
            if (IsFlagSet(Temperature))
            {
                // A two-character prefix ending in ':' is dropped before parsing, so "A:4.5"
                // becomes "4.5". Text that cannot be parsed is read as 0.
                if (result.Length >= 2 && result[1] == ':')
                    result = StrUtils.From(result, 2);
                result = TemperatureUtils.GetTemperatureLabel(StrUtils.CvtStrToFloat(result, 0), isCelsius);
            }
            else if (IsFlagSet(TimeMins))
            {
                // Text that cannot be parsed is read as 0 minutes.
                result = StrUtils.MinutesToCompactLabel(StrUtils.CvtStrToInt(result, 0));
            }
            else if (IsFlagSet(DateTime))
            {
                var t = StrUtils.CvtStrToDateTime(result, System.DateTime.MinValue);
                // A value that cannot be parsed, or DateTime.MinValue itself, is shown as N/A.
                if (t != System.DateTime.MinValue)
                {
                    // Without an offset the time is converted to the machine's local time; with
                    // one, UTCToAccountString receives the value and the offset.
                    if (utcOffset == null)
                        result = t.ToLocalTime().ToString("f");
                    else
                        result = DateTimeTools.UTCToAccountString(t, (TimeSpan)utcOffset, "f");
                }
                else
                    result = "N/A";
            }

            return result;
        }
    }
}
