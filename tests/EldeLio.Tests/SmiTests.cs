/*
 * Runs SmiTemperatureTestCalculator on an "above 8" test over hand-made reading series, then reads
 * the outcome back by key through SmiUtils. Each case builds the test with SmiTestFactory and runs
 * it over the readings and the shipment window. It then checks ResultValues, and the last case
 * also expands the #key# references in those texts. The count of excursions sits under a different
 * key for each method: NumberTimesOutOfLimit for cumulative and TotalTimesOutOfLimit for
 * consecutive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Smi;
using Xunit;

namespace EldeLio.Tests
{
    // Shipment temperature tests and the #key# references of their result texts.
    public class SmiTests
    {
        static readonly DateTime Start = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);

        // a reading every 10 minutes from 08:10 to 09:20; the shipment ends at 09:30
        static List<SmiTemperaturePoint> Points(params decimal[] temps) =>
            temps.Select((t, i) => new SmiTemperaturePoint { DpID = i + 1, TimeStamp = Start.AddMinutes(10 * (i + 1)), Temperature = t }).ToList();

        static readonly decimal[] TwoExcursions = { 5, 9, 9, 5, 9, 9, 9, 5 };   // above 8 for 20 min, then for 30 min

        /// <summary>
        /// The test fails above 8 for the given minutes. Unless end is given, the window closes at
        /// minute 90, ten minutes after the last reading of Points.
        /// </summary>
        static SmiTestResult Calc(SmiTestTemperature.ECalcMethod calc, int minutes, List<SmiTemperaturePoint> points, DateTime? end = null) =>
            SmiTemperatureTestCalculator.CalcSmiTest(
                SmiTestFactory.BuildTemperatureTest("Chilled", 8, SmiTestTemperature.ECheckMethod.Above, calc, minutes),
                points, Start, end ?? Start.AddMinutes(90), 1, 0);

        static string Value(SmiTestResult r, string key) => SmiUtils.FindResultItem(r.ResultValues, key)?.Value;

        [Fact]
        public void Cumulative_FailsOnTheTotalTimeOutOfLimit()
        {
            var points = Points(TwoExcursions);
            // The excursions run 20 min (from 20 to the 5 at 40) and 30 min (from 50 to the 5 at
            // 80), which is 50 min over five readings. The running total reaches 30 at minute 60,
            // so that is the alarm time.
            var r = Calc(SmiTestTemperature.ECalcMethod.Cumulative, 30, points);

            Assert.Equal(SmiTestResult.ETestResult.Failed, r.TestResult);
            Assert.Equal(Start.AddMinutes(60).ToString("s"), Value(r, "AlarmTime"));
            Assert.Equal(("50", "5", "2", "30"), (Value(r, "TotalTimeOutOfLimit"), Value(r, "TotalDataPointsOutOfLimit"),
                Value(r, "NumberTimesOutOfLimit"), Value(r, "LongestTimeOutOfLimit")));
            Assert.Equal(Start.AddMinutes(50).ToString("s"), Value(r, "LongestTimeOutOfLimitStart"));
            Assert.Equal(new[] { SmiTemperaturePoint.EFlag.OutofLimit, SmiTemperaturePoint.EFlag.AlarmPoint }, points[5].GetFlag(1));
            Assert.Null(points[0].GetFlag(1));
        }

        [Fact]
        public void Consecutive_FailsOnlyOnOneLongEnoughExcursion()
        {
            // A 30 min limit passes against a 30 min excursion, so an excursion fails only when it
            // lasts longer than the limit.
            Assert.Equal(SmiTestResult.ETestResult.Passed, Calc(SmiTestTemperature.ECalcMethod.Consecutive, 30, Points(TwoExcursions)).TestResult);

            var r = Calc(SmiTestTemperature.ECalcMethod.Consecutive, 25, Points(TwoExcursions));
            Assert.Equal(SmiTestResult.ETestResult.Failed, r.TestResult);
            Assert.Equal(Start.AddMinutes(70).ToString("s"), Value(r, "AlarmTime"));
            Assert.Equal(Start.AddMinutes(50).ToString("s"), Value(r, "FailFrom"));
            Assert.Equal(("2", "30"), (Value(r, "TotalTimesOutOfLimit"), Value(r, "LongestTimeOutOfLimit")));

            // an excursion still open at the end is closed at the end of the shipment
            var open = Calc(SmiTestTemperature.ECalcMethod.Consecutive, 25, Points(5, 5, 5, 5, 5, 5, 9, 9), Start.AddMinutes(120));
            // The readings at 70 and 80 are above 8. Closed at the minute-120 end, the excursion
            // lasts 50 min, past the 25 min limit, where the last reading alone would give only
            // 10.
            Assert.Equal(SmiTestResult.ETestResult.Failed, open.TestResult);
        }

        [Fact]
        public void Statistics_WeightsReadingsByTime()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var points = new List<SmiTemperaturePoint>
            {
                new SmiTemperaturePoint { DpID = 1, TimeStamp = Start.AddSeconds(60), Temperature = 5 },
                new SmiTemperaturePoint { DpID = 2, TimeStamp = Start.AddSeconds(180), Temperature = 7 },
            };

            var r = Calc(SmiTestTemperature.ECalcMethod.Statistics, 0, points, Start.AddSeconds(300));

            Assert.Equal(SmiTestResult.ETestResult.Passed, r.TestResult);
            // 5.8 matches (5 × 180 + 7 × 120) / 300: 5 weighs the 180 s from the start to the
            // second reading and 7 the last 120 s. A plain mean of the two readings would give
            // 6.0.
            Assert.Equal(("5.8", "7.0", "5.0", "2"), (Value(r, "AverageTemperature"), Value(r, "MaxTemperature"), Value(r, "MinTemperature"), Value(r, "NumberOfDataPoints")));
        }

        [Fact]
        public void ResultTexts_ExpandReferencesWithFormattedValues()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var r = Calc(SmiTestTemperature.ECalcMethod.Cumulative, 90, Points(TwoExcursions));
            r.ResultValues.Add(new SmiTestResultItem("Note", "limit #temperaturelimit#, unknown #nokey#, open #"));

            SmiUtils.ExpandResultVariables(r.ResultValues, true);

            Assert.Equal("Temperature should not be > 8.0°C for 1h 30 min total", Value(r, "TestTitle"));
            // References ignore case, an unknown key becomes <?>, and a # with no closing # stays
            // as it is.
            Assert.Equal("limit 8.0°C, unknown <?>, open #", Value(r, "Note"));
            // With false the limit comes out in Fahrenheit, 8 × 9 / 5 + 32 = 46.4. A missing key
            // gives back the default passed in.
            Assert.Equal("46.4°F", SmiUtils.FindResultValue(r.ResultValues, "TEMPERATURELIMIT", "-", false));
            Assert.Equal("-", SmiUtils.FindResultValue(r.ResultValues, "Missing", "-", false));
        }
    }
}
