/*
 * Describes one SPoint's reporting status: its device, container type, account, business and unit
 * names, time zone key and non-reporting trigger in minutes.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPointReportingState
    {
        public long SpPkey { get; set; }
		public string SpDescription { get; set; }
		public string SpDescriptionID { get; set; }
        public long DeviceID { get; set; }
        public HBContainerType ContainerType { get; set; }
        public long AccPKey { get; set; }
        public string BusinessName { get; set; }
        public string UnitDescription { get; set; }
        public Int32 TimeZonePkey { get; set; }
        public Int32 NonReportingTriggerMinutes { get; set; }

        /// <summary>
        /// Both of these are nullable and stay null unless they are set.
        /// </summary>
        public EDeviceReportingState? ReportingState { get; set; }
        public DateTime? LastTempDate { get; set; }
        public SPointReportingState()
        {
        }
    }
}
