/*
 * One outgoing notification: message texts, destination, due time, type and delivery progress. The
 * setters cap the message at 500 characters and the short message at 50 through StrUtils.Left. The
 * constructor defaults to Email and Pending, and CompletionStatus holds an ECompletionStatuses
 * value as a byte.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class Notification
    {
        /// <summary>
        /// The numbers are explicit because CompletionStatus holds them as bytes. Renumbering would
        /// change what existing byte values mean.
        /// </summary>
        public enum ECompletionStatuses
        {
            Undefined=0,
            Pending=1,
            Sent=2,
            Unsupported=3,
            BadDestination=4,  //bad number or email address
            TooManyErrors=5,
            Cancelled=6,
            PendingOnce=7   //Still waiting to process but notification logic will set this back to Pending after a temporary error
        }

        public long PKey { get; set; }
        /// <summary>
        /// Backing store for NotificationMessage. A 600-character message set through the public
        /// property keeps only its first 500 characters.
        /// </summary>
        private string _notificationMessage { get; set; }
        public string NotificationMessage { get { return _notificationMessage; } set { _notificationMessage = StrUtils.Left(value, 500); } }

        /// <summary>
        /// Backing store for NotificationShortMessage. The public setter keeps at most the first 50
        /// characters.
        /// </summary>
        private string _notificationShortMessage { get; set; }
        public string NotificationShortMessage { get { return _notificationShortMessage; } set { _notificationShortMessage = StrUtils.Left(value, 50); } }

        public long? rptAlertPKey { get; set; }
        public long? adminNotificationDestinationPKey { get; set; }
        public long? AccountContainerPKey { get; set; }
        public DateTime DueTime { get; set; }
        public byte NotificationType { get; set; }
        
        
        public string Destination { get; set; }
        public short DeliveryErrorCount { get; set; }
        public DateTime? DeliveryTime { get; set; }

        /// <summary>
        /// Cast ECompletionStatuses values to byte when setting or comparing this value, as the
        /// constructor does.
        /// </summary>
        public byte CompletionStatus { get; set; }
        public string SmsQueueID { get; set; }
        public string CallQueueID { get; set; }

        public Notification()
        {
            NotificationType = (byte)AdminObjects.ENotificationTypes.Email;
            CompletionStatus = (byte) ECompletionStatuses.Pending;
        }
    }
}
