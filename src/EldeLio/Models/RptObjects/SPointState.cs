/*
 * Holds the last known temperature, defrost, smoothing and alert state of one SPoint, and
 * classifies new readings. GetDefrostState checks a reading's time of day against the point's
 * defrost cycles. GetTemperatureState places a value in OK, Warning or Critical using the point's
 * normal and warning bands, which a DataRange or a custom-hours override can replace. Outside the
 * warning band, the alerting-hours setting picks between Critical and Warning. The A2 members keep
 * a separate alert and caution state, which the IsA2 helpers test.
 */
using System;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Runtime.CompilerServices;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class SPointState
    {
        /// <summary>
        /// Byte 0 for defrost and temperature state is Unknown in both enums, and the alert starts
        /// out marked as processed with smoothing and last-pass data unset.
        /// </summary>
        public SPointState()
        {
            LastDefrostState = 0;
            LastTemperatureState = 0; //unknown
            AlertIsProcessed = true;
            LastHumidity = 0;
            LastSmoothTemp = null;

            SmoothRecalcRecordID = null;
            SmoothRecalcNeeded = null;
            SmoothRecalcFrom = null;

            LastPassTempValue = null;
            LastPassTempDate = null;

            A2LastTempRecTimestamp = null;
            ReportingState = EDeviceReportingState.Unknown;
        }

        public long SPPkey { get; set; }

        public Nullable<decimal> LastTempValue { get; set; }

        public Nullable<DateTime> LastTempDate { get; set; }

        /// <summary>
        /// LastDefrostState holds EDefrostState values. LastTemperatureState and AlertState hold
        /// ETempState values, and LastTempStateDetail holds ETempStateDetail values, as
        /// CalculateSampleTemperatureSPState fills them.
        /// </summary>
        public byte LastDefrostState { get; set; }

        public byte LastTemperatureState { get; set; }

        public bool AlertIsProcessed { get; set; }

        public byte LastTempStateDetail { get; set; }

        public byte AlertState { get; set; }

        public byte LastHumidity { get; set; }

        public Nullable<decimal> LastSmoothTemp { get; set; }

        public Nullable<int> SmoothRecalcRecordID { get; set; }

        public Nullable<bool> SmoothRecalcNeeded { get; set; }

        public Nullable<DateTime> SmoothRecalcFrom { get; set; }

        public Nullable<decimal> LastPassTempValue { get; set; }

        public Nullable<DateTime> LastPassTempDate { get; set; }

        public Nullable<DateTime> A2LastTempRecTimestamp { get; set; }

        public EMonitoredValueState A2LastTempAlertState { get; set; }

        public Nullable<DateTime> A2LastTempAlertStart { get; set; }

        public EMonitoredValueState A2LastTempCautionState { get; set; }

        public Nullable<DateTime> A2LastTempCautionStart { get; set; }

        public EDeviceReportingState ReportingState { get; set; }

        public enum EDefrostState
        {
            Unknown,
            NotDefrost,
            Defrosting
        }

        public enum ETempState
        {
            Unknown,
            OK,
            Warning,
            Critical
        }

        public enum ETempStateDetail
        {
            Unknown,
            OK,
            HighTemp,
            LowTemp
        }

        /// <summary>
        /// Returns Unknown only when the point has cycles but no time was given. It returns
        /// Defrosting when the time falls inside any cycle, and NotDefrost otherwise, including
        /// when the point has no cycles. Times are compared as hhmm integers, so 14:05 becomes
        /// 1405.
        /// </summary>
        public static EDefrostState GetDefrostState(SPoint sp, decimal tempval, Nullable<DateTime> tempdate)
        {
            if(sp.DefrostCycles != null && sp.DefrostCycles.Count > 0)
            {
                if(!tempdate.HasValue)
                    return EDefrostState.Unknown;
                DateTime d = tempdate ?? DateTime.UtcNow;
                int timeOfDay = d.Hour*100 + d.Minute; 
                // Both bounds are exclusive, so a reading exactly at a cycle's start or end is not
                // defrosting.
                if (sp.DefrostCycles.Any(dc => timeOfDay > dc.StartTime && timeOfDay < dc.EndTime))
                    return EDefrostState.Defrosting;

                var wrappedCycles = sp.DefrostCycles;
                // A cycle whose end is before its start crosses midnight, and for it any time
                // after the start or before the end counts. Example: a cycle from 2300 to 100
                // covers 2330 and 30, and the check above can never match it.
                wrappedCycles = wrappedCycles.Where(dc => dc.EndTime < dc.StartTime).ToList();
                if(wrappedCycles.Count > 0 && wrappedCycles.Any(dc=> timeOfDay > dc.StartTime || timeOfDay < dc.EndTime))
                    return EDefrostState.Defrosting;
            }

            return EDefrostState.NotDefrost;
        }

        /// <summary>
        /// Classifies tempValue at timestamp, or now when it is null. The normal band is inclusive
        /// and the warning band exclusive. Example: with normal 2..8 and warning 0..10, 5 is OK, 9
        /// is Warning with HighTemp, and 10 falls outside the warning band, so under AlwaysAlert it
        /// is Critical with HighTemp.
        /// </summary>
        public static void GetTemperatureState(SPoint sp, decimal tempValue, 
            Nullable<DateTime> timestamp, OperatingHours[] operatingHours, string tZoneID,
            out ETempState tempState, out ETempStateDetail tempStateDetail)
        {
            var WhenUTC = timestamp ?? DateTime.UtcNow;
            // Starts from the point's own bands, which a Temperature DataRange or an active hours
            // override replaces in part below.
            decimal tempnormfrom = (decimal)sp.TempNormalFrom;
            decimal tempnormto = (decimal)sp.TempNormalTo;
            decimal tempwarnfrom = (decimal)sp.TempWarningFrom;
            decimal tempwarnto = (decimal)sp.TempWarningTo;

            if (sp.DataRange != null)
            {
                //Value range takes precedence over probe settings
                switch(sp.DataRange.RangeType)
                {
                    // A temperature range collapses normal and warning into one band, so a value
                    // is either OK or handled by the alerting rules, never Warning. Missing bounds
                    // default to -1000 and 1000.
                    case ERangeType.Temperature:
                        tempnormfrom = tempwarnfrom = (decimal)(sp.DataRange.MinValue ?? -1000.0f);
                        tempnormto = tempwarnto = (decimal)(sp.DataRange.MaxValue ?? 1000.0f);
                        break;

                    // Any other range type skips classification, and the reading is OK whatever
                    // its value.
                    default:
                        tempState = ETempState.OK;
                        tempStateDetail = ETempStateDetail.OK;
                        return;
                }
            }
            else if (sp.OverrideHoursSetting != OverrideHoursSetting.NeverOride)
            {
                //ok: not "Never override". If any were NeverOride, this would not show and we should skip
                bool inRange = false;
                // inRange decides whether the custom warning bounds apply at this time, and any
                // setting not listed leaves it false.
                switch(sp.OverrideHoursSetting)
                {
                    case OverrideHoursSetting.AlwaysOride:
                        inRange = true;
                        break;
                    case OverrideHoursSetting.OnlyCustomHrs:
                        inRange = sp.TimeIsInCustomHours(WhenUTC, sp);
                        break;
                    case OverrideHoursSetting.OnlyOpHrs: case OverrideHoursSetting.OnlyNonOpHrs:
                        // OnlyOpHrs applies inside the unit's operating hours for tZoneID, and
                        // OnlyNonOpHrs applies outside them.
                        var isInsideUnitOpHours = OperatingHours.IsTimeInOpHours(WhenUTC, operatingHours, tZoneID);
                        inRange = (sp.OverrideHoursSetting == OverrideHoursSetting.OnlyOpHrs && isInsideUnitOpHours) 
                               || (sp.OverrideHoursSetting == OverrideHoursSetting.OnlyNonOpHrs && !isInsideUnitOpHours);
                        break;
                }
                if(inRange)
                {
                    // Only the warning band changes, and each bound falls back to the standard one
                    // when its custom value is null. The normal band stays as loaded.
                    tempwarnfrom = sp.TempWarnFromCustom.HasValue ? (decimal)sp.TempWarnFromCustom.Value : (decimal)sp.TempWarningFrom;
                    tempwarnto = sp.TempWarnToCustom.HasValue ? (decimal)sp.TempWarnToCustom.Value : (decimal)sp.TempWarningTo;
                }
            }

            // The normal band is checked first, so a value inside it is OK even if an override
            // moved the warning band past it.
            if(tempValue >= tempnormfrom && tempValue <= tempnormto)
            {
                tempState = ETempState.OK;
                tempStateDetail = ETempStateDetail.OK;
            }
            else if (tempValue > tempwarnfrom && tempValue < tempwarnto)
            {
                tempState = ETempState.Warning;
                // The value is outside the normal band here, so the detail is LowTemp or HighTemp
                // and never OK.
                tempStateDetail = DetermineTempStateDetail(tempnormfrom, tempnormto, tempValue);
            }
            else
            {
                //outside warning range: determine the alerting setting
                switch (sp.AlertingHoursSetting)
                {
                    case AlertingHoursSetting.AlwaysAlert:
                        tempState = ETempState.Critical;
                        break;
                    // NeverAlert caps an out-of-band reading at Warning, and the High or Low
                    // detail is still set below.
                    case AlertingHoursSetting.NeverAlert:
                        tempState = ETempState.Warning;
                        break;
                    case AlertingHoursSetting.OnlyOpHrs:
                        tempState = OperatingHours.IsTimeInOpHours(WhenUTC, operatingHours, tZoneID)?
                            ETempState.Critical : ETempState.Warning;
                        break;
                    case AlertingHoursSetting.OnlyNonOpHrs:
                        tempState = !OperatingHours.IsTimeInOpHours(WhenUTC, operatingHours, tZoneID) ? 
                            ETempState.Critical : ETempState.Warning;
                        break;
                    case AlertingHoursSetting.OnlyCustomHrs:
                        tempState = sp.TimeIsInCustomHours(WhenUTC, sp) ? 
                           ETempState.Critical : ETempState.Warning;
                        break;
                    default:    //default - should never reach this one
                        tempState = ETempState.Critical;
                        break;
                }

                // Only at or below the lower warning bound counts as low; a value equal to the upper
                // bound or above it counts as high.
                tempStateDetail = (ETempStateDetail)(tempValue <= tempwarnfrom ? 
                                    (byte)ETempStateDetail.LowTemp : (byte)ETempStateDetail.HighTemp);
            }
        }

        /// <summary>
        /// Compares only against the normal band: a value below it is low, above it is high, and
        /// inside it is OK.
        /// </summary>
        private static ETempStateDetail DetermineTempStateDetail(decimal tempnormfrom, decimal tempnormto, decimal temperature)
        {
            if (temperature < tempnormfrom)
                return ETempStateDetail.LowTemp;
            if (temperature > tempnormto)
                return ETempStateDetail.HighTemp;
            return ETempStateDetail.OK;
        }

        public bool IsA2TempCriticalAlert()
        {
            return this.A2LastTempAlertState == EMonitoredValueState.HighCritical || 
                               this.A2LastTempAlertState == EMonitoredValueState.LowCritical;
        }

        public bool IsA2TempCritialCautionAlert()
        {
            return this.A2LastTempCautionState == EMonitoredValueState.HighCritical ||
                               this.A2LastTempCautionState == EMonitoredValueState.LowCritical;
        }

        /// <summary>
        /// True when either the A2 alert state or the A2 caution state is HighCritical or
        /// LowCritical.
        /// </summary>
        public bool IsA2TempCritical()
        {
            return IsA2TempCriticalAlert() || IsA2TempCritialCautionAlert();
        }

    }

}
