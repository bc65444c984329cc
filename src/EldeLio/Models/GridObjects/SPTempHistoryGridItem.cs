/*
 * One row of an SPoint temperature history grid: record and SPoint keys, device hex ID, a
 * timestamp with several display forms, temperature as text and as float, code, defrost and
 * temperature state text, battery level, the GPoint it came through, record and timestamp IDs, and
 * humidity text.
 */
using System;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;

namespace EldeLio.Models.GridObjects
{
    public class SPTempHistoryGridItem
    {
        public Int64 Pkey { get; set; }

        public Int64 SPointPkey { get; set; }

        public string HexDeviceID { get; set; }

        public DateTime Timestamp { get; set; }

        public string TimestampDisplay { get; set; }

        public string TimestampDisplaySeconds { get; set; }

        public string TimestampLocalText { get; set; }

        public string Temperature { get; set; }

        public float TemperatureValue { get; set; }

        public string Code { get; set; }

        public string DefrostState { get; set; }

        public string TemperatureState { get; set; }

        public string TempStateUsedOpHrsVal { get; set; }

        public Byte? BattLevel { get; set; }

        public string TempStateDetail { get; set; }

        public int GPointPkey { get; set; }

        public string GPointName { get; set; }

        public int RecordID { get; set; }

        public int TimeStampID { get; set; }

        public string Humidity { get; set; }
    }
}
