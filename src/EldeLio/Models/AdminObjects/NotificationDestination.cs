/*
 * Models a notification destination: email, SMS and call targets, the alert types it receives, its
 * timing settings and the units it covers. Related response and update shapes are included. String
 * targets pass through StrUtils.Left with fixed lengths on each assignment. LoadDefaultAlerts
 * builds a byte list of alert types.
 */
using EldeLio.Models.RptObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.Models.AdminObjects
{
    public class NotificationDestination
    {
        /// <summary>
        /// The values are powers of two, so types combine bitwise; for example, email | sms is 3
        /// and all three together are 7.
        /// </summary>
        [Flags]
        public enum DestinationTypes : byte
        {
            undefined = 0,
            email = 1,
            sms = 2,
            call = 4
        }

        public NotificationDestination()
        {
            // The units list starts empty, so a new destination never hands out a null list.
            NotificationDestinationUnits = new List<NotificationDestinationUnit>();
        }

        public long PKey { get; set; }
        public long adminContainersPkey { get; set; }
        /// <summary>
        /// DestinationType is a raw byte rather than DestinationTypes, so flag tests need a cast,
        /// e.g. (DestinationTypes)DestinationType &amp; DestinationTypes.sms.
        /// </summary>
        public byte DestinationType { get; set; }

        private string _destination { get; set; }
        public string Destination
        {
            get
            {
                return _destination;
            }
            set
            {
                // Destination allows 500 characters, the SMS and call targets 20 each, and the
                // description 100.
                _destination = EldeLio.Utils.StrUtils.Left(value, 500);
            }
        }

        private string _destinationSms { get; set; }
        public string DestinationSms
        {
            get
            {
                return _destinationSms;
            }
            set
            {
                _destinationSms = EldeLio.Utils.StrUtils.Left(value, 20);
            }
        }

        private string _destinationCall { get; set; }
        public string DestinationCall
        {
            get
            {
                return _destinationCall;
            }
            set
            {
                _destinationCall = EldeLio.Utils.StrUtils.Left(value, 20);
            }
        }

        private string _destinationDescription { get; set; }
        public string DestinationDescription
        {
            get
            {
                return _destinationDescription;
            }
            set
            {
                _destinationDescription = EldeLio.Utils.StrUtils.Left(value, 100);
            }
        }

        public bool Enabled { get; set; }
        public bool NotifyPeriodically { get; set; }
        public Int16 PeriodicDuration { get; set; }
        public long UserPkey { get; set; }
        public byte[] NotifyAlertTypes { get; set; }
        public Int16 DelayMins { get; set; }
        public bool NotifyAllUnits { get; set; }

        /// <summary>
        /// Places each EAlertTypes value at its own index. This requires the values to be
        /// contiguous from 0; for example, values 0 to 4 give [0,1,2,3,4], while a value at or
        /// above the count would index past the array and throw.
        /// </summary>
        public static byte[] LoadDefaultAlerts()
        {
            List<Alert.EAlertTypes> l = Enum.GetValues(typeof(Alert.EAlertTypes)).Cast<Alert.EAlertTypes>().ToList();
            byte[] alerts = new byte[l.Count];

            foreach(Alert.EAlertTypes a in l)
                alerts[(byte)a] = (byte)a;

            return alerts;
        }

        public List<NotificationDestinationUnit> NotificationDestinationUnits { get; set; }
        public bool SendAtAnyTime { get; set; }
        public TimeSpan SendFrom { get; set; }
        public TimeSpan SendTo { get; set; }
    }
    public class NotificationDestinationCreateResponseData
    {
        public CreateObjectResult Result { get; set; }
        public string DisplayMessage { get; set; }
    }

    public class NotificationDestinationUnit
    {
        public long PKey { get; set; }
        public long NotificationDestinationPKey { get; set; }
        public long UnitContainerPKey { get; set; }
    }

    public class NotificationDestinationUnitsUpdateRequestData
    {
        public long NotificationDestinationPKey { get; set; }
        public List<NotificationDestinationUnit> NotificationDestinationUnits { get; set; }
    }

    public class NotificationDestinationUnitsUpdateResponseData
    {
        public CreateUpdateObjectResult Result { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class NotificationDestinationUpdateResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public string DisplayMessage { get; set; }
    }
}
