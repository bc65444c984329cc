/*
 * One grid row for an alert on a unit, carrying raw timing and acknowledgement data together with
 * prepared display text, messages and corrective action details. It is marked Serializable. Raw
 * times such as CreationTime, SetTime and ClearTime sit beside string members that hold their
 * formatted display text.
 */
using System;

using EldeLio.Utils;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    [Serializable]
    public class ViewAlertsGridItem
    {
        public long PKey { get; set; }
        public long SPointPKey { get; set; }
        public long GPointPKey { get; set; }
        public long AdminContainerPKey { get; set; }
        public string UnitPKeyToken { get; set; }
        public long AccountContainerPkey { get; set; }
        
        /// <summary>
        /// AlertType and NotificationState are raw byte codes; AlertTypeLabel and
        /// AlertTypeDescription hold their text.
        /// </summary>
        public byte AlertType { get; set; }
        public string AlertTypeLabel { get; set; }
        public string UnitDescription { get; set; }
        
        public DateTime CreationTime { get; set; }       // UTC
        public string CreationTimeLocalText { get; set; }
        public string CreationTimeDisplay { get; set; }
        public string ClearTimeDisplay { get; set; }

        public DateTime SetTime { get; set; }
        public DateTime? ClearTime { get; set; }         // Never - Timestamp of when Alert Cleared
        /// <summary>
        /// Acknowledgement time, expiry and user are nullable and can be left unset.
        /// </summary>
        public DateTime? AckTime { get; set; }
        public DateTime? AckExpiryTime { get; set; }
        public long? AckUserPKey { get; set; }

        public string AckNotes { get; set; }
        public DateTime ProcessedToTime { get; set; }    // Most recent time alert has been processed (incl any snooze time)
        public DateTime LastUpdateTime { get; set; }     // Most recent time alert was updated in the DB
        public string AlertInitialMessage { get; set; }

        /// <summary>
        /// Full and short versions of the main and secondary alert messages.
        /// </summary>
        public string AlertMessage { get; set; }
        public string AlertShortMessage { get; set; }
        public string SecondaryMessage { get; set; }
        public string SecondaryShortMessage { get; set; }
        
        public byte NotificationState { get; set; }

        public string Description { get; set; }
        public string AlertTypeDescription { get; set; }
        public string AckUserName { get; set; }
        public string StatusImageURL { get; set; }

        /// <summary>
        /// Corrective action fields are display strings, including the date as preformatted text.
        /// </summary>
        public string CAAbbreviation { get; set; }
        public string CAText { get; set; }
        public string CAUserInitials { get; set; }
        public string CADateTimeDisplay { get; set; }
    }
}
