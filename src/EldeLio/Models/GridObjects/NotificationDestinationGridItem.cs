/*
 * Serializable row for a notification destination grid: where and how alerts are sent for a
 * container or user. It holds destination text per channel, an enabled flag, periodic repeat
 * settings, a delay, alert types as bytes plus display text, and a send window.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class NotificationDestinationGridItem
    {
        public Int64 PKey { get; set; }

        public Int64 adminContainersPkey { get; set; }

        public Byte DestinationType { get; set; }

        public string Destination { get; set; }
        
        public string DestinationSms { get; set; }

        public string DestinationCall { get; set; }

        public string DestinationDescription { get; set; }

        public Boolean Enabled { get; set; }

        public Boolean NotifyPeriodically { get; set; }

        public Int16 PeriodicDuration { get; set; }

        public Int64 UserPkey { get; set; }

        public string EntityName { get; set; }

        public string DestinationTypeName { get; set; }

        /// <summary>
        /// Alert types are kept as a raw byte array, while AlertTypesString carries their text form
        /// for display.
        /// </summary>
        public Byte[] NotifyAlertTypes { get; set; }

        public string AlertTypesString { get; set; }

        public Int16 DelayMins { get; set; }

        public string DelayMinsString { get; set; }

        public Boolean NotifyAllUnits { get; set; }

        public Boolean SendAtAnyTime { get; set; }

        /// <summary>
        /// SendFrom and SendTo are times of day held as TimeSpan values and stand beside the
        /// SendAtAnyTime flag.
        /// </summary>
        public TimeSpan SendFrom { get; set; }

        public TimeSpan SendTo { get; set; }
    }
}
