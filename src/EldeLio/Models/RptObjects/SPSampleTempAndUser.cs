/*
 * Carries one temperature sample joined with the user who recorded it, as listed in
 * SPSampleTemperatureReadResponse. Raw values such as Temperature, SampleTime and SampleStatus sit
 * beside string fields meant for display.
 */
using System;
using EldeLio.Fsm;

namespace EldeLio.Models.RptObjects
{
    public class SPSampleTempAndUser
    {
        public long Pkey { get; set; }

        public long SPointPkey { get; set; }

        public decimal Temperature { get; set; }

        public string TemperatureDisplay { get; set; }
        
        public DateTime SampleTime { get; set; }

        public string SampleTimeDisplay { get; set; }

        public DateTime CaptureTime { get; set; }

        public SPSampleTemperature.ESampleSourceType SampleSourceType { get; set; }

        public SPSampleTemperature.ESampleStatus SampleStatus { get; set; }

        public string SampleStatusDisplay { get; set; }
        
        public long ProbeID { get; set; }

        public string ProbeAddress { get; set; }

        public long MobileID { get; set; }

        public long UserPkey { get; set; }

        public string Notes { get; set; }

        public string UserInitials { get; set; }

        public string DisplayUserName { get; set; }

        public ETaskTimeFrame TimeFrame { get; set; }

        /// <summary>
        /// Defaults match a new SPSampleTemperature: hourly time frame and Unknown status, so an
        /// unset status maps to the Unknown codes in GetSPStateFromSampleState.
        /// </summary>
        public SPSampleTempAndUser()
        {
            TimeFrame = ETaskTimeFrame.Hourly;
            SampleStatus = SPSampleTemperature.ESampleStatus.Unknown;
        }
    }
}
