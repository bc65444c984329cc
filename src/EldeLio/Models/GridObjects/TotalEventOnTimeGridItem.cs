/*
 * Aggregated on time for one unit container and event type, with the earliest and latest on and
 * off timestamps, a TotalEventOnTime value and TotalMinutes.
 */
using System;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class TotalEventOnTimeGridItem
    {
        public long UnitContainerPKey { get; set; }
        public EUnitEventType EventType { get; set; }
        public double TotalEventOnTime { get; set; }
        public DateTime MinOnTimestamp { get; set; }
        public DateTime MinOffTimestamp { get; set; }
        public DateTime MaxOnTimestamp { get; set; }
        public DateTime MaxOffTimestamp { get; set; }
        public double TotalMinutes { get; set; }
    }
}
