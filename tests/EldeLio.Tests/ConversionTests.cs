/*
 * Checks the TemperatureUtils conversions, labels and thermal checks, the RangeUtils bound checks,
 * and the DateTimeTools epoch, offset and age-label helpers. Each one is checked against values
 * worked out by hand.
 */
using System;
using System.Globalization;
using EldeLio.Utils;
using Xunit;

namespace EldeLio.Tests
{
    // The temperature and time conversions the app's pages use.
    public class ConversionTests
    {
        [Fact]
        public void Temperature_ConvertsAndLabelsInBothUnits()
        {
            // The labels format with the current culture, so the invariant culture fixes the
            // decimal point to "." as the expected strings need.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            // 20 °C × 9/5 + 32 = 68 °F; −40 is the same in both scales.
            Assert.Equal(68f, TemperatureUtils.ToFahrenheit(20f), 3);
            Assert.Equal(-40f, TemperatureUtils.ToCelsius(-40f), 3);
            Assert.Equal("4.5°C", TemperatureUtils.GetTemperatureLabel(4.5f, true));
            // A false Celsius flag converts 4.5 °C to 4.5 × 1.8 + 32 = 40.1, and the third
            // argument true drops the unit suffix.
            Assert.Equal("40.1", TemperatureUtils.GetTemperatureLabel(4.5f, false, true));
            // Null gives "empty", the MissedTemp marker gives "missed", and a reading of 600 is
            // labelled "N/A".
            Assert.Equal("empty", TemperatureUtils.GetTemperatureLabel((float?)null, true));
            Assert.Equal("missed", TemperatureUtils.GetTemperatureLabel(TemperatureUtils.MissedTemp, true));
            Assert.Equal("N/A", TemperatureUtils.GetTemperatureLabel(600f, true));
            Assert.Equal("2.0°C to 8.0°C", TemperatureUtils.GetTemperatureRangeLabel(2f, 8f, true));
            // An EmptyTemp lower bound leaves only "< upper", with 8 °C shown as 46.4 °F.
            Assert.Equal("< 46.4°F", TemperatureUtils.GetTemperatureRangeLabel(TemperatureUtils.EmptyTemp, 8f, false));
        }

        [Fact]
        public void TemperatureChecks_UseLimitsOnlyWhenValid()
        {
            // Bounds are inclusive: 8 at the upper limit is OK, and 8.1 or 1.9 just outside fail.
            // With EmptyTemp as the lower limit, −30 is checked against the upper limit only.
            // MissedTemp gives NA whatever the limits.
            Assert.Equal(TemperatureUtils.EThermalState.OK, TemperatureUtils.CheckTemperaturePass(8f, 2f, 8f));
            Assert.Equal(TemperatureUtils.EThermalState.TooHot, TemperatureUtils.CheckTemperaturePass(8.1f, 2f, 8f));
            Assert.Equal(TemperatureUtils.EThermalState.TooCold, TemperatureUtils.CheckTemperaturePass(1.9f, 2f, 8f));
            Assert.Equal(TemperatureUtils.EThermalState.OK, TemperatureUtils.CheckTemperaturePass(-30f, TemperatureUtils.EmptyTemp, 8f));
            Assert.Equal(TemperatureUtils.EThermalState.NA, TemperatureUtils.CheckTemperaturePass(TemperatureUtils.MissedTemp, 2f, 8f));

            // actionable items: a bound is met exactly, just past it fails
            Assert.Equal(RangeUtils.ERangeValidation.Pass, RangeUtils.CheckValueInRange(8.1, 2, 8.1));
            Assert.Equal(RangeUtils.ERangeValidation.TooHigh, RangeUtils.CheckValueInRange(8.2, 2, 8.1));
            // A null upper limit leaves only the lower check, and a null value gives NA.
            Assert.Equal(RangeUtils.ERangeValidation.TooLow, RangeUtils.CheckValueInRange(1.9, 2, null));
            Assert.Equal(RangeUtils.ERangeValidation.NA, RangeUtils.CheckValueInRange(null, 2, 8));
        }

        [Fact]
        public void Times_ConvertBetweenEpochUtcAndAccountTime()
        {
            var utc = new DateTime(2024, 3, 1, 18, 30, 0, DateTimeKind.Utc);
            // 2024-03-01 18:30 UTC is 1709317800 seconds after 1970, and it round-trips through an
            // int back to the same UTC time.
            Assert.Equal(1709317800u, DateTimeTools.DateToEpoch(utc));
            Assert.Equal(utc, DateTimeTools.EpochToUTC((int)DateTimeTools.DateToEpoch(utc)));

            // A −5 h account offset turns 18:30 UTC into 13:30; a null time gives
            // DateTime.MinValue.
            Assert.Equal(new DateTime(2024, 3, 1, 13, 30, 0), DateTimeTools.UTCToAccount(utc, TimeSpan.FromHours(-5)));
            Assert.Equal(DateTime.MinValue, DateTimeTools.UTCToAccount((DateTime?)null, TimeSpan.FromHours(2)));

            // times of day wrap into one day both ways
            Assert.Equal(TimeSpan.Zero, DateTimeTools.UTCToAccount((TimeSpan?)new TimeSpan(21, 0, 0), TimeSpan.FromHours(3)));
            // 22:00 + 3 h = 25:00 wraps to 01:00, and 02:00 − 5 h = −3:00 wraps back to 21:00.
            Assert.Equal(new TimeSpan(1, 0, 0), DateTimeTools.UTCToAccount((TimeSpan?)new TimeSpan(22, 0, 0), TimeSpan.FromHours(3)));
            Assert.Equal(new TimeSpan(21, 0, 0), DateTimeTools.AccountTimetoUTC((TimeSpan?)new TimeSpan(2, 0, 0), TimeSpan.FromHours(5)));

            // Times of day are stored as HHMM integers: 1730 ↔ 17:30.
            Assert.Equal(new TimeSpan(17, 30, 0), DateTimeTools.ConvertToTimeSpan(1730));
            Assert.Equal(1730, DateTimeTools.ConvertFromTimeSpan(new TimeSpan(17, 30, 0)));
            // Ages of a day or more show days and hours (30 h → "1d 6h"), shorter ones show hours
            // and zero-padded minutes. A negative age of −3 min, with the extra argument 10, is
            // shown as zero.
            Assert.Equal("1d 6h", DateTimeTools.GetDataAgeLabel(TimeSpan.FromHours(30), 0));
            Assert.Equal("1h 30m", DateTimeTools.GetDataAgeLabel(TimeSpan.FromMinutes(90), 0));
            Assert.Equal("0h 00m", DateTimeTools.GetDataAgeLabel(TimeSpan.FromMinutes(-3), 0, 10));
        }
    }
}
