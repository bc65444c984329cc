/*
 * Checks a list of temperature points against a temperature test over a time window and builds a
 * result that holds key/value items for display. CalcSmiTest picks one of three calculators by the
 * test's CalcMethod: time-weighted statistics, cumulative time out of limit, or longest
 * consecutive time out of limit. Each point is credited with the time until the next point. The
 * first point also gets the lead-in from the window start, and the last point gets the tail to the
 * window end. The cumulative and consecutive calculators walk the points in the order given, so
 * the list must already be in time order. Flags are added to the caller's point objects under
 * dictkey, so those points carry out-of-limit, alarm, min and max marks afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public static class SmiTemperatureTestCalculator
    {
        /// <summary>
        /// Returns null when CalcMethod matches none of the three cases; otherwise the result also
        /// carries the test used and dictkey.
        /// </summary>
        public static SmiTestResult CalcSmiTest(SmiTestTemperature tt, List<SmiTemperaturePoint> ttList, DateTime smistart, DateTime smiend, int dictkey, short calcoffsetmins)
        {
            // use tt.CalcMethod and CheckMethod to figure out what to do
            SmiTestResult r = null;
            switch (tt.CalcMethod)
            {
                case SmiTestTemperature.ECalcMethod.Statistics:
                    r = TempStatsTestResults.CalcResults(ttList, smistart, smiend, dictkey, calcoffsetmins);
                    break;
                case SmiTestTemperature.ECalcMethod.Cumulative:
                    r = TempCumulTestResults.CalcResults(tt, ttList, smistart, smiend, dictkey, calcoffsetmins);
                    break;

                case SmiTestTemperature.ECalcMethod.Consecutive:
                    r = TempConsTestResults.CalcResults(tt, ttList, smistart, smiend, dictkey, calcoffsetmins);
                    break;
            }

            if (r != null)
            {
                r.SmiTestUsed = tt;
                r.DictKey = dictkey;
            }

            return r;
        }

        /// <summary>
        /// Sorts a new list by DpID, so the caller's list keeps its order. Returns the first point
        /// whose timestamp is strictly after sdate plus offsetmins, or null if there is none. With
        /// offsetmins 15 and sdate 10:00, a point at exactly 10:15 is skipped. The pick follows
        /// DpID order, not timestamp order.
        /// </summary>
        public static SmiTemperaturePoint GetFirstDataPoint(DateTime sdate, short offsetmins, List<SmiTemperaturePoint> smiTemperaturePoints)
        {
            smiTemperaturePoints = smiTemperaturePoints.OrderBy(a => a.DpID).ToList();
            var firstVal = smiTemperaturePoints.FirstOrDefault(a => a.TimeStamp > sdate.AddMinutes(offsetmins));
            return firstVal;



        }
        /// <summary>
        /// One stretch of time: Duration is in seconds, DataPoints counts the points it spans, and
        /// FailureDataPoint is the first point at which its duration passed a limit.
        /// </summary>
        public class TempDataRange
        {
            public DateTime? StartTime { get; set; }
            public DateTime? EndTime { get; set; }
            public double Duration { get; set; }
            public int DataPoints { get; set; }
            public SmiTemperaturePoint FailureDataPoint { get; set; }

            public TempDataRange()
            {
                StartTime = null;
                EndTime = null;
                Duration = 0.0;
                DataPoints = 0;
            }

            /// <summary>
            /// Keeps the longer range. On a tie the existing maximum wins, so the earliest of
            /// several equally long ranges is kept.
            /// </summary>
            public static TempDataRange CompareForMax(TempDataRange thisRange, TempDataRange maxRange)
            {
                if (maxRange == null || thisRange.Duration > maxRange.Duration)
                    return thisRange;
                return maxRange;
            }

            /// <summary>
            /// The limit is in minutes and Duration is in seconds, so 30 becomes 1800. The
            /// comparison is strict, so exactly 1800 seconds does not fail, and only the first
            /// crossing point is recorded.
            /// </summary>
            public void TestForFailure(double minToFail, SmiTemperaturePoint tt)
            {
                // check for failure time step
                if (Duration > minToFail * 60.0 && FailureDataPoint == null)
                    FailureDataPoint = tt;
            }



        }

        /// <summary>
        /// Computes a time-weighted average plus the minimum and maximum readings. This test never
        /// fails; it passes when there is at least one point and is NotRun otherwise.
        /// </summary>
        public class TempStatsTestResults : SmiTestResult
        {
            private SmiTemperaturePoint MinDataPoint { get; set; }
            private SmiTemperaturePoint MaxDataPoint { get; set; }
            private int TotalDataPoints { get; set; }
            private decimal? AverageTemp { get; set; }

            /// <summary>
            /// Each point's temperature is weighted by the seconds it stands for, and the weighted
            /// sum is divided by the whole window, edate minus sdate. Example: window 0 to 60 min,
            /// points at 10 min (4.0) and 30 min (6.0). The first point weighs 10 min of lead-in
            /// plus 20 min to the next point, 30 min in all; the second weighs 30 min to the end.
            /// The average is (30·4 + 30·6) / 60 = 5.0.
            /// </summary>
            public static TempStatsTestResults CalcResults(List<SmiTemperaturePoint> ttList, DateTime sdate, DateTime edate, int dictkey, short calcoffsetmins)
            {
                TempStatsTestResults r = new TempStatsTestResults();
                double total = edate.Subtract(sdate).TotalSeconds;
                double sum = 0.0;
                r.TotalDataPoints = 0;

                // Minimum and maximum are taken before the DpID sort. OrderBy is stable, so among
                // equal temperatures the point earliest in the input list wins.
                var maxVal = ttList.OrderByDescending(a => a.Temperature).FirstOrDefault();
                if (maxVal != null)
                    r.MaxDataPoint = maxVal;

                var minVal = ttList.OrderBy(a => a.Temperature).FirstOrDefault();
                if (minVal != null)
                    r.MinDataPoint = minVal;

                double sd = 0;
                // Replaces the local list with a sorted copy. The point objects are shared, so the
                // flags set below land on the caller's points.
                ttList = ttList.OrderBy(a => a.DpID).ToList();
                for (int i = 0; i < ttList.Count; i++)
                {
                    double d = 0;
                    if (i == 0)
                    {
                        d = (ttList[i].TimeStamp - sdate).TotalSeconds;
                    }
                    if (i + 1 < ttList.Count)
                        d += (ttList[i + 1].TimeStamp - ttList[i].TimeStamp).TotalSeconds;
                    else
                        d += (edate - ttList[i].TimeStamp).TotalSeconds;
                    sum += d * (double)ttList[i].Temperature;
                    sd += d;
                }

                // On an empty list the predicate never runs, so the null MinDataPoint and
                // MaxDataPoint are not dereferenced; on a non-empty list both are set.
                var hp = ttList.FirstOrDefault(a => a.DpID == r.MinDataPoint.DpID);
                if (hp != null)
                    hp.AddFlag(dictkey, SmiTemperaturePoint.EFlag.MinTemp);
                hp = ttList.FirstOrDefault(a => a.DpID == r.MaxDataPoint.DpID);
                if (hp != null)
                    hp.AddFlag(dictkey, SmiTemperaturePoint.EFlag.MaxTemp);

                // With a zero or negative window the average stays null, and no AverageTemperature
                // item is added.
                if (total > 0)
                    r.AverageTemp = (decimal)(sum / total);
                r.TotalDataPoints = ttList.Count;

                r.TestResult = r.TotalDataPoints > 0 ? ETestResult.Passed : ETestResult.NotRun;
                BuildStatsResultValuePairs(r, sdate, edate, calcoffsetmins);
                return r;
            }

            /// <summary>
            /// Adds the display items in a fixed order. The start and end dates carry the Text flag
            /// as well as DateTime.
            /// </summary>
            private static void BuildStatsResultValuePairs(SmiTemperatureTestCalculator.TempStatsTestResults r, DateTime sdate, DateTime edate,short calcoffsetmins)
            {
            r.AddResultString("TestTitle", "Shipment details");
			r.AddResultDateTime("StartDate", sdate, SmiTestResultItem.Text);
			r.AddResultString("DelayTime", StrUtils.MinutesToTimeLabel(calcoffsetmins));
			r.AddResultDateTime("EndDate", edate, SmiTestResultItem.Text);
			// Any exception while computing or formatting the trip duration is swallowed, and only
			// the Trip duration item is left out.
			try
			{
					var tripDuration = edate - sdate;
					var durationInSeconds = (int)tripDuration.TotalSeconds;
					r.AddResultString("Trip duration", StrUtils.SecondsToLabel(durationInSeconds), SmiTestResultItem.Text);

			}catch(Exception)
			{

			}
			r.AddResultInteger("NumberOfDataPoints", r.TotalDataPoints, SmiTestResultItem.Calculated);
			if (r.AverageTemp.HasValue)
			r.AddResultTemperature("AverageTemperature", (float)r.AverageTemp.Value);
			if (r.MaxDataPoint != null)
			{
				r.AddResultTemperature("MaxTemperature",(float)r.MaxDataPoint.Temperature,SmiTestResultItem.Calculated);
				r.AddResultDateTime("MaxTemperatureTime", r.MaxDataPoint.TimeStamp, SmiTestResultItem.Calculated);
			}
			if (r.MinDataPoint != null)
			{
				r.AddResultTemperature("MinTemperature", (float)r.MinDataPoint.Temperature, SmiTestResultItem.Calculated);
				r.AddResultDateTime("MinTemperatureTime", r.MinDataPoint.TimeStamp, SmiTestResultItem.Calculated);
				
			}

        }
    }

		/// <summary>
		/// Sums all out-of-limit time across the window and fails once that total passes the test's
		/// minutes. It also counts separate excursions and finds the longest one.
		/// </summary>
		public class TempCumulTestResults : SmiTestResult
		{
			
			private int TotalDataPointsExc { get; set; }
			private double TotalSecondsExc { get; set; }
			
            private SmiTemperaturePoint FailureDataPoint { get; set; }
            /// <summary>
            /// Example with limit Above 8.0 and 30 minutes, window t0 to t50, points at t0 9.0, t10
            /// 7.0, t20 9.0 and t30 9.0. Out-of-limit time is 600 s for t0, 600 s for t20 and 1200
            /// s for t30 (the tail to t50). The total reaches 2400 s, past 1800 s, at t30, so t30
            /// becomes the failure point. There are two excursions; the longest is 1800 s and
            /// starts at t20.
            /// </summary>
            public static TempCumulTestResults CalcResults(SmiTestTemperature tt, List<SmiTemperaturePoint> ttList, DateTime sdate, DateTime edate, int dictkey, short calcoffsetmins)
            {
                TempCumulTestResults r = new TempCumulTestResults();
                // total accumulates every out-of-limit point. crange is the current unbroken run
                // of out-of-limit points and is replaced by a fresh range at each in-limit point.
                TempDataRange total = new TempDataRange();
                TempDataRange crange = new TempDataRange(); // current range  (between exc time)
                TempDataRange maxConsRange = null;
                // Starting as true means a bad first point opens a run and a good first point
                // closes nothing.
                bool lastState = true;
                int countconsrange = 0;

                for (int i = 0; i < ttList.Count; i++)
                {
                    // Above fails readings strictly over the limit and Below fails readings
                    // strictly under it. A reading equal to the limit is in limit, and any other
                    // CheckMethod treats every reading as in limit.
                    bool thisGood = (tt.CheckMethod != SmiTestTemperature.ECheckMethod.Above || ttList[i].Temperature <= tt.Temperature) &&
                                    (tt.CheckMethod != SmiTestTemperature.ECheckMethod.Below || ttList[i].Temperature >= tt.Temperature);
                    if (!thisGood)
                    { // we are out of limit - we  gotta count stuffs
                        total.DataPoints++;

                        // add the alarm flag
                        ttList[i].AddFlag(dictkey, SmiTemperaturePoint.EFlag.OutofLimit);

                        // Only the first point gets the lead-in from sdate. Assigning here has the
                        // same effect as adding, because total.Duration is still zero.
                        if (i == 0)
                        {
                            total.Duration = (ttList[i].TimeStamp - sdate).TotalSeconds;

                        }

                        if (i + 1 < ttList.Count)
                            total.Duration += (ttList[i + 1].TimeStamp - ttList[i].TimeStamp).TotalSeconds;
                        else
                            total.Duration += (edate - ttList[i].TimeStamp).TotalSeconds;

                        // Checked after each bad point, so the failure point is the first one at
                        // which the running total passes the limit.
                        total.TestForFailure(tt.Minutes, ttList[i]);
                    }

                    if (thisGood)
                    {
                        // A run ends at the first good point's timestamp, which is also where the
                        // duration of its last bad point stopped.
                        if (!lastState) // we were bad
                        {
                            crange.EndTime = ttList[i].TimeStamp;
                            maxConsRange = TempDataRange.CompareForMax(crange, maxConsRange);
                            countconsrange++;
                        }
                        crange = new TempDataRange();
                    }
                    else
                    { // we care
                        crange.DataPoints++;
                        if (lastState)
                        {//set our start time + duration
                            if (i == 0)
                            {
                                crange.StartTime = sdate;
                                crange.Duration += (ttList[i].TimeStamp - sdate).TotalSeconds;

                            }
                            else
                                crange.StartTime = ttList[i].TimeStamp;
                        }
                        // add time to duration
                        if (i + 1 < ttList.Count)
                            crange.Duration += (ttList[i + 1].TimeStamp - ttList[i].TimeStamp).TotalSeconds;
                        else
                        { // this is the last point, so we add diff btw this, and end
                            // A run still open at the last point ends at edate and is counted
                            // here, since no good point will close it.
                            crange.Duration += (edate - ttList[i].TimeStamp).TotalSeconds;
                            crange.EndTime = edate;
                            crange.TestForFailure(tt.Minutes, ttList[i]); // check now since we wont get another data point

                            maxConsRange = TempDataRange.CompareForMax(crange, maxConsRange);
                            countconsrange++;
                        }
                    }
                    lastState = thisGood;
                }

                // The result uses only the total's failure point; the per-run ranges feed only the
                // excursion count and the longest-run items.
                r.FailureDataPoint = total.FailureDataPoint;
                r.TotalDataPointsExc = total.DataPoints;
                r.TotalSecondsExc = total.Duration;

                // set the test status
                if (r.FailureDataPoint != null)
                {
                    r.TestResult = SmiTestResult.ETestResult.Failed;
                    // Finds the failure point by DpID so the AlarmPoint flag can be added to it.
                    var temperatureAlarmRecord = ttList.FirstOrDefault(a => a.DpID == r.FailureDataPoint.DpID);
                    if (temperatureAlarmRecord != null)
                        temperatureAlarmRecord.AddFlag(dictkey, SmiTemperaturePoint.EFlag.AlarmPoint);
                }
                else
                    r.TestResult = ttList.Count > 0 ? SmiTestResult.ETestResult.Passed : SmiTestResult.ETestResult.NotRun;

                BuildCumulativeResultValuePairs(tt, r, maxConsRange, countconsrange);
                return r;
            }

        /// <summary>
        /// The title's #TemperatureLimit# and #TimeLimit# markers match the keys of the hidden
        /// input items added next.
        /// </summary>
        private static void BuildCumulativeResultValuePairs(SmiTestTemperature tt, TempCumulTestResults r, TempDataRange maxconsrange , int countconsrange)
        {
            var optr = SmiTestTemperature.GetCheckSymbol(tt.CheckMethod);
            string title = string.Format("Temperature should not be {0} #TemperatureLimit# for #TimeLimit# total", optr);
            r.AddResultString("TestTitle", title);
            r.AddResultTemperature("TemperatureLimit", (float)tt.Temperature, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
            r.AddResultInteger("TimeLimit", tt.Minutes, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter + SmiTestResultItem.TimeMins);
            r.AddResultInteger("CheckMethod", (int)tt.CheckMethod, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
            r.AddResultInteger("CalcMethod", (int)tt.CalcMethod, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
            r.AddResultInteger("TestResult", (int)r.TestResult, SmiTestResultItem.IsRegulation);

            // AlarmTime is added only on failure, when FailureDataPoint is known to be set.
            if (r.TestResult == ETestResult.Failed)
                r.AddResultDateTime("AlarmTime", r.FailureDataPoint.TimeStamp, SmiTestResultItem.Calculated);

            // The cast binds before the division, so seconds are truncated to whole minutes:
            // 2399.9 s gives 2399 / 60 = 39.
            r.AddResultInteger("TotalTimeOutOfLimit", (int)r.TotalSecondsExc / 60, SmiTestResultItem.Calculated + SmiTestResultItem.TimeMins);
            r.AddResultInteger("TotalDataPointsOutOfLimit", r.TotalDataPointsExc, SmiTestResultItem.Calculated);

            // maxconsrange is null only when no excursion was counted, so the else branch always
            // reports zero.
            if (maxconsrange != null)
            {
                r.AddResultInteger("NumberTimesOutOfLimit", countconsrange, SmiTestResultItem.Calculated);
                r.AddResultInteger("LongestTimeOutOfLimit", (int)maxconsrange.Duration / 60, SmiTestResultItem.Calculated + SmiTestResultItem.TimeMins);
                if (maxconsrange.StartTime != null)
                    r.AddResultDateTime("LongestTimeOutOfLimitStart", maxconsrange.StartTime ?? DateTime.MinValue, SmiTestResultItem.Calculated);
            }
            else
            {
                r.AddResultInteger("NumberTimesOutOfLimit", countconsrange, SmiTestResultItem.Calculated);
            }

        }
        }
        // cons results
        public class TempConsTestResults : SmiTestResult
        {
            /// <summary>
            /// MaxRange is the longest run out of limit, and FailRange is the first run whose own
            /// length passed the limit.
            /// </summary>
            private TempDataRange MaxRange { get; set; }
            private TempDataRange FailRange { get; set; }

            // not creatable
            private TempConsTestResults()
            {
                MaxRange = null;
                FailRange = null;
            }

            /// <summary>
            /// Unlike the cumulative test, time is not summed across runs: a run fails only when
            /// its own duration passes tt.Minutes. Example with a 30-minute limit: runs of 20 and
            /// 40 minutes fail in the second run, at the first of its points where the run passed
            /// 1800 s. The 60 minutes out of limit in all do not matter.
            /// </summary>
            public static TempConsTestResults CalcResults(SmiTestTemperature tt, List<SmiTemperaturePoint> ttList, DateTime sdate, DateTime edate, int dictkey, short calcoffsetmins)
            {
                TempConsTestResults r = new TempConsTestResults();
                TempDataRange crange = new TempDataRange(); // current range
                int countconsrange = 0;
                bool lastState = true;

                for (int i = 0; i < ttList.Count; i++)
                {
                    bool thisGood = ((tt.CheckMethod != SmiTestTemperature.ECheckMethod.Above || ttList[i].Temperature <= tt.Temperature) && (tt.CheckMethod != SmiTestTemperature.ECheckMethod.Below || ttList[i].Temperature >= tt.Temperature));
                    if (thisGood)
                    {
                        if (lastState == false)
                        {
                            crange.EndTime = ttList[i].TimeStamp;
                            // FailRange keeps the earliest failing run; later failing runs do not
                            // replace it.
                            if (r.FailRange == null && crange.FailureDataPoint != null)
                                r.FailRange = crange;
                            r.MaxRange = TempDataRange.CompareForMax(crange, r.MaxRange);
                            countconsrange++;
                        }
                        crange = new TempDataRange();
                    }
                    else
                    { // m need to count data
                        ttList[i].AddFlag(dictkey, SmiTemperaturePoint.EFlag.OutofLimit);
                        crange.DataPoints++;
                        if (lastState == true) // first point of out of range
                        {
                            if (i == 0)
                            {
                                crange.StartTime = sdate;
                                crange.Duration += (ttList[i].TimeStamp - sdate).TotalSeconds;
                            }
                            else
                            {
                                crange.StartTime = ttList[i].TimeStamp;
                            }
                        }


                        if (i + 1 < ttList.Count)
                        {
                            crange.Duration += (ttList[i + 1].TimeStamp - ttList[i].TimeStamp).TotalSeconds;
                            // Testing after each addition records the first point at which this
                            // run passes the limit.
                            crange.TestForFailure(tt.Minutes, ttList[i]);
                        }
                        else
                        { // we are at the end 
                            // A run still open at the last point ends at edate and is checked and
                            // counted here.
                            crange.Duration += (edate - ttList[i].TimeStamp).TotalSeconds;
                            crange.EndTime = edate;
                            crange.TestForFailure(tt.Minutes, ttList[i]);
                            if (r.FailRange == null && crange.FailureDataPoint != null)
                                r.FailRange = crange;

                            r.MaxRange = TempDataRange.CompareForMax(crange, r.MaxRange);
                            countconsrange++;
                        }
                    }
                    lastState = thisGood;
                }


                // set the test status
                if (r.FailRange != null && r.FailRange.FailureDataPoint != null)
                {
                    r.TestResult = SmiTestResult.ETestResult.Failed;
                    // Finds the failing point by DpID so the AlarmPoint flag can be added to it.
                    var temperatureAlarmRecord = ttList.FirstOrDefault(a => a.DpID == r.FailRange.FailureDataPoint.DpID);
                    if (temperatureAlarmRecord != null)
                        temperatureAlarmRecord.AddFlag(dictkey, SmiTemperaturePoint.EFlag.AlarmPoint);
                }
                else
                    r.TestResult = ttList.Count > 0 ? SmiTestResult.ETestResult.Passed : SmiTestResult.ETestResult.NotRun;

                BuildConsResultsValuePairs(tt, countconsrange, r);
                return r;
            }

            /// <summary>
            /// Builds the same items as the cumulative test, with two differences. The excursion
            /// count is keyed TotalTimesOutOfLimit instead of NumberTimesOutOfLimit, and FailFrom
            /// gives the start of the failing run.
            /// </summary>
            private static void BuildConsResultsValuePairs(SmiTestTemperature tt, int countconsrange, TempConsTestResults r)
            {
                var optr = SmiTestTemperature.GetCheckSymbol(tt.CheckMethod);
                string title = string.Format("Temperature should not be {0} #TemperatureLimit# for #TimeLimit# consecutive", optr);

                r.AddResultString("TestTitle", title);
                r.AddResultTemperature("TemperatureLimit", (float)tt.Temperature, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
                r.AddResultInteger("TimeLimit", tt.Minutes, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter + SmiTestResultItem.TimeMins);
                r.AddResultInteger("CheckMethod", (int)tt.CheckMethod, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
                r.AddResultInteger("CalcMethod", (int)tt.CalcMethod, SmiTestResultItem.Hidden + SmiTestResultItem.InputParameter);
                r.AddResultInteger("TestResult", (int)r.TestResult, SmiTestResultItem.IsRegulation);

                // reg state items
                if (r.TestResult == ETestResult.Failed && r.FailRange != null)
                {
                    r.AddResultDateTime("AlarmTime", r.FailRange.FailureDataPoint.TimeStamp, SmiTestResultItem.Calculated);
                    if (r.FailRange.StartTime != null)
                        r.AddResultDateTime("FailFrom", r.FailRange.StartTime ?? DateTime.MinValue, SmiTestResultItem.Calculated);
                }

                // totals
                if (r.MaxRange != null)
                {
                    r.AddResultInteger("TotalTimesOutOfLimit", countconsrange, SmiTestResultItem.Calculated);
                    // The cast binds before the division, so the longest run is truncated to whole
                    // minutes.
                    r.AddResultInteger("LongestTimeOutOfLimit", (int)r.MaxRange.Duration / 60, SmiTestResultItem.Calculated + SmiTestResultItem.TimeMins);
                    if (r.MaxRange.StartTime != null)
                        r.AddResultDateTime("LongestTimeOutOfLimitStart", r.MaxRange.StartTime ?? DateTime.MinValue, SmiTestResultItem.Calculated);
                }
                else
                {
                    r.AddResultInteger("TotalTimesOutOfLimit", countconsrange, SmiTestResultItem.Calculated);
                }

            }

        }

    }
}
