/*
 * Holds one alert record: its keys, type code, lifecycle timestamps, acknowledgment and
 * corrective-action details, and message texts. The text setters store StrUtils.Left results
 * rather than the assigned value. Small predicates read the type code and timestamps to classify
 * the alert. Static helpers turn the expiry enums into SelListItem lists for selection, stopping
 * at a maximum the caller gives. The nested enums supply the numbers stored in the Byte
 * properties, so those numbers must stay stable.
 */
using System;
using System.Collections.Generic;
using EldeLio.AppUtils;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Models.RptObjects
{
    #region Objects 
    public class Alert
    {
        public long PKey { get; set; }
        public long SPointPKey { get; set; }
        public long GPointPKey { get; set; }
        public long AccountContainerPkey { get; set; }
        /// <summary>
        /// Stores an EAlertTypes value as a byte; the predicates below compare it against casts of
        /// that enum.
        /// </summary>
        public Byte AlertType { get; set; }
        public String Asset { get; set; }

        public DateTime CreationTime { get; set; }
        public DateTime SetTime { get; set; }
        public DateTime? ClearTime { get; set; }
        public DateTime? AckTime { get; set; }
        public DateTime? AckExpiryTime { get; set; }
        public long? AckUserPKey { get; set; }
        /// <summary>
        /// Backing store for AckNotes; the setter writes StrUtils.Left(value, 50) here, so a read
        /// can differ from what was assigned.
        /// </summary>
        private String _ackNotes { get; set; }
        public EAlertObjectType AlertObjectType { get; set; }
        public long AlertObjectPKey { get; set; }
        public string CAAbbreviation { get; set; }
        public string CAText { get; set; }
        public string CAUserInitials { get; set; }
        public DateTime CADateTime { get; set; }
        public String AckNotes
        {
            get { return _ackNotes; }
            set { _ackNotes = StrUtils.Left(value, 50); }
        }
        public DateTime ProcessedToTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// The message setters follow the same pattern, with a limit of 500 for full messages and
        /// 50 for short ones.
        /// </summary>
        private String _alertInitialMessage { get; set; }
        public String AlertInitialMessage
        {
            get { return _alertInitialMessage; }
            set { _alertInitialMessage = StrUtils.Left(value, 500); }
        }

        private String _alertMessage { get; set; }
        public String AlertMessage
        {
            get { return _alertMessage; }
            set { _alertMessage = StrUtils.Left(value, 500); }
        }

        private String _alertShortMessage { get; set; }
        public String AlertShortMessage
        {
            get { return _alertShortMessage; }
            set { _alertShortMessage = StrUtils.Left(value, 50); }
        }

        private String _secondaryMessage { get; set; }
        public String SecondaryMessage
        {
            get { return _secondaryMessage; }
            set { _secondaryMessage = StrUtils.Left(value, 500); }
        }

        private String _secondaryShortMessage { get; set; }
        public String SecondaryShortMessage
        {
            get { return _secondaryShortMessage; }
            set { _secondaryShortMessage = StrUtils.Left(value, 50); }
        }

        public Byte NotificationState { get; set; }

        /// <summary>
        /// New alerts start Pending and both point keys start at -1 rather than 0; ClearTime stays
        /// null, so IsAlertActive returns true.
        /// </summary>
        public Alert()
        {
            NotificationState = (byte) ENotificationStates.Pending;
            SPointPKey = -1;
            GPointPKey = -1;
        }

        public Boolean IsTemperatureAlert()
        {
            // Only HighTemp (2) and LowTemp (3) match; the caution types 7 and 8 return false here
            // and are tested by IsTemperatureCaution.
            return (AlertType == (Byte) Alert.EAlertTypes.HighTemp) || (AlertType == (Byte) Alert.EAlertTypes.LowTemp);
        }

        public Boolean IsTemperatureCaution()
        {
            return (AlertType == (Byte) Alert.EAlertTypes.HighTempCaution) ||
                   (AlertType == (Byte) Alert.EAlertTypes.LowTempCaution);
        }
        
        public Boolean IsAlertActive()
        {
            // Any value in ClearTime ends the active state; the value itself is not examined.
            return (ClearTime.HasValue == false);
        }

        public Boolean IsAlertAcknowledged()
        {
            // An AckTime equal to DateTime.MinValue counts as not acknowledged, the same as a null
            // AckTime.
            return ((AckTime.HasValue) && (AckTime > DateTime.MinValue));
        }
        public enum EAlertCondition
        {
            New,
            Continues,
            Cleared
        }

        public enum EAlertObjectType
        {
            Unknown = 0,
            SensorPoint = 1,
            GatewayPoint = 2,
            Smi = 3
        }

        public enum EAlertTypes
        {
            Undefined = 0,
            HBNotReporting = 1,
            HighTemp = 2,
            LowTemp = 3,
            WaspNotReporting = 4,
            TripFailed = 5,
            ArrivalDepartures = 6,
            HighTempCaution = 7,
            LowTempCaution = 8
        }

        /// <summary>
        /// Members take implicit values 0 to 5 in declaration order, and NotificationState stores
        /// those numbers, so inserting or reordering members changes the meaning of stored values.
        /// </summary>
        public enum ENotificationStates
        {
            Undefined,
            Pending, //waiting to be watched
            Created, //created and visible
            Ignored, //ignore
            Disabled, //cannot be created
            SecondaryNotificationPending //secondary email or clear notification pending
        }

        public static String RemoveBreaksFromAlertString(String alertstring)
        {
            // Appending a space first makes a null input return a single space instead of
            // throwing, and every result ends in a space; only the exact tag <br/> is replaced.
            return (alertstring + " ").Replace(@"<br/>", System.Environment.NewLine);
        }

       public enum EAckExpiryTime
        {
            E2h = 2,
            E4h = 4,
            E8h = 8,
            E12h = 12,
            E1d = 24,
            E2d = 48,
            E3d = 72,
            E1w = 168,
            E2w = 336
        };

        public enum EAckExpiryTimeMins
        {
            E15m = 15,
            E30m = 30,
            E1h = 60,
            E2h = 120,
            E4h = 240,
            E8h = 480,
            E12h = 720,
            E1d = 1440,
            E2d = 2880,
            E3d = 4320,
            E1w = 10080,
            E2w = 20160
        };

        public static List<SelListItem> GetExpiryTimeMinsListItems(EAckExpiryTimeMins maxTime)
        {
            //ReSharper disable once RedundantCollectionInitializer
            List<SelListItem> list = new List<SelListItem>();
            // Enum.GetValues returns members in ascending value order, so breaking at the first
            // value above maxTime keeps every choice up to and including it; maxTime E4h gives
            // 15m, 30m, 1h, 2h and 4h.
            foreach (EAckExpiryTimeMins eMins in (EAckExpiryTimeMins[]) (Enum.GetValues(typeof (EAckExpiryTimeMins))))
            {
                if (eMins > maxTime) break;
                Int32 mins = (int)eMins;
                string description;
                // Each value is labelled in the largest unit it reaches, using integer division:
                // 120 gives "2 hours", 2880 "2 days", 20160 "2 weeks"; a count of 1 drops the
                // plural s.
                if (mins < 60)
                    description = mins + " minute" + (mins > 1 ? "s" : "");
                else if (mins < 1440)
                    description = mins/60 + " hour" + (mins/60 > 1 ? "s" : "");
                else if (mins < 10080)
                {
                    int day = mins/ 1440;
                    description = day + " day" + (day > 1 ? "s" : "");
                }
                else
                {
                    int week = mins/10080;
                    description = week + " week" + (week > 1 ? "s" : "");
                }
                list.Add(new SelListItem(mins, description));
            }
            return list;
        }

        public static List<SelListItem> GetExpiryTimesListItems(EAckExpiryTime maxTime)
        {
            //ReSharper disable once RedundantCollectionInitializer
            List<SelListItem> list = new List<SelListItem>();
            // Same cut-off as the minutes version, counted in hours; maxTime E1d yields 2, 4, 8
            // and 12 hours, then 1 day.
            foreach (EAckExpiryTime eHours in (EAckExpiryTime[])(Enum.GetValues(typeof(EAckExpiryTime))))
            {
                if (eHours > maxTime) break;
                Int32 hours = (int) eHours;
                string description;
                // Values below 24 are labelled in hours, values below 168 in whole days (72 gives
                // "3 days"), and the rest in weeks (336 gives "2 weeks").
                if (hours < 24)
                    description = hours + " hour" + (hours > 1 ? "s" : "");
                else if (hours < 168)
                {
                    int d = hours / 24;
                    description = d + " day" + (d > 1 ? "s" : "");
                }
                else
                {
                    int w = hours/168;
                    description = w + " week" + (w > 1 ? "s" : "");
                }
                list.Add(new SelListItem(hours, description));
            }
            return list;
        }

    }

    #endregion

}
