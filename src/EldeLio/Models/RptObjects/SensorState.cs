using System;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class SensorState
    {
        /// <summary>
        /// State for one sensor. StateRecordExists records whether a stored row is behind it.
        /// </summary>
        public long DeviceID { get; set; }
        public long LastUploadID { get; set; }
        
        /// <summary>
        /// This is the GATEWAY receive time
        /// </summary>
        public DateTime? LastUploadDate { get; set; }  
        
        /// <summary>
        /// Through database inference we can determine the latest static location we have for this sensor. 
        /// This is what maps this sensor to the account it's assigned to.
        /// </summary>
        public long LastGatewayID { get; set; }

        /// <summary>
        /// These fields are kept alongside the date of their last change.
        /// </summary>
        public int SoftwareVersion { get; set; }
        public DateTime? SoftwareVersionDate { get; set; }
        public int MaxRecordID { get; set; }
        public DateTime? MaxRecordDate { get; set; }

        /// <summary>
        /// Battery level and battery type each have their own date field.
        /// </summary>
        public int BatteryLevel { get; set; }
        public DateTime? BatteryLevelDate { get; set; }

        public int BatteryType { get; set; }
        public DateTime? BatteryChangeDate { get; set; }

        public int LastCommentType { get; set; }

        private string _lastCommentText { get; set; }
        /// <summary>
        /// The value is cut to 255 characters on assignment.
        /// </summary>
        public string LastCommentText { get { return _lastCommentText; } set { _lastCommentText = StrUtils.Left(value,255); } }

        public DateTime? LastCommentDate { get; set; }
        public long TotalBytesCollected { get; set; }
        public bool StateRecordExists { get; set; }

        /// <summary>
        /// The last temperature reading and its time, both nullable.
        /// </summary>
        public decimal? LastTempValue { get; set; }
        public DateTime? LastTempDate { get; set; }

        //From container of actual SPoint, not lastgpoint
        public long? AccountContainer { get; set; }

        private string _lastConfig { get; set; }
        /// <summary>
        /// The value is cut to 255 characters on assignment.
        /// </summary>
        public string LastConfig { get { return _lastConfig; } set { _lastConfig = StrUtils.Left(value, 255); } }
        public DateTime? LastConfigDate { get; set; }
    }
}
