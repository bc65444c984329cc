/*
 * Carries input and output for defrost detection on one SpPKey. The request holds that key and
 * tuning settings. The response holds temperature peaks and defrost cycle candidates. Each
 * candidate keeps its start and end as minutes after midnight and wraps them at 1440. Settings
 * fill in their defaults on construction, so a new request is usable without setting them.
 */
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.Models.AdminObjects
{
    public class DefrostDetectorRequestData
    {
        public long SpPKey;
        public DetectorSettings Settings;

        public DefrostDetectorRequestData()
        {
            SpPKey = 0;
            Settings = new DetectorSettings();
        }
    }

    public class DetectorSettings
    {
        public int DaysToAnalyze;
        public double RequiredTempAboveAveragePerc;
        public double RequiredTempAboveAverageDelta;
        public int MinOccurrences;

        public DetectorSettings()
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            // Defaults look at 3 days and need at least 2 occurrences.
            DaysToAnalyze = 3;
            RequiredTempAboveAveragePerc = 0.25; // 25%
            RequiredTempAboveAverageDelta = 3.0; // 3 deg C or F
            MinOccurrences = 2;
        }
    }

    public class DefrostDetectorResponseData
    {
        public readonly List<DefrostDetectorTempPeak> Peaks = new List<DefrostDetectorTempPeak>();
        public readonly List<DefrostDetectorCycleCandidate> Defrosts = new List<DefrostDetectorCycleCandidate>();

        public void Clear()
        {
            Peaks.Clear();
            Defrosts.Clear();
        }
    }

    public class DefrostDetectorCycleCandidate
    {
        public int StartMin;
        public int EndMin;

        /// <summary>
        /// Writes the wrapped value back into EndMin: StartMin 1380 and EndMin 60 become EndMin
        /// 1500 and a 120-minute result.
        /// </summary>
        public int GetDurationMin()
        {
            if (EndMin < StartMin)
            {
                EndMin += 1440; // wraps past midnight - add 24 hrs in min
            }

            return EndMin - StartMin;
        }

        // make sure end is +-24 hrs from start
        public void Validate()
        {
            // Each bound is moved by one day at most, so StartMin -30 becomes 1410 and EndMin 1500
            // becomes 60.
            if (StartMin < 0)
            {
                StartMin += 1440;
            }
            if (EndMin >= 1440)
            {
                EndMin -= 1440;
            }
        }
    }
}
