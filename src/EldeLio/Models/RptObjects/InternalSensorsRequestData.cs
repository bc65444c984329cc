using System;
using System.Linq;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.RptObjects
{
    public class InternalSensorsRequestData
    {
        //ReportType required values: SENSORSMINMAX, SENSORSLASTREC, SENSORSTIMEGAP, SENSORSTESTAUDIT
        public string ReportType { get; set; }

        //if choosing a specific account
        public long AccountContainerPKey { get; set; }

        //if choosing a specific sensor
        public string TestDescription { get; set; }

        //selections are made to return a list of min/max/avgs for a specific sensor device id - Times ago are autofilled for current searches by picking one of these items
        public byte TimeRange { get; set; }
        /// <summary>
        /// LastTimeRangeHours, SDate and EDate hold the time window the request covers.
        /// </summary>
        public int LastTimeRangeHours { get; set; }
        public DateTime? SDate { get; set; }
        public DateTime? EDate { get; set; }

        // Convert from user selected values to valid search filter data for any searches that span multiple accounts or specific lists of waspids
        public string WaspList { get; set; }
        public string DeviceList { get; set; }

        //Optionally set to the account offset used to construct above local times so we can convert to UTC for database and back for display
        public TimeSpan AccountUTCOffset { get; set; }


    }
}
