/*
 * Reefer totals for one location area: minutes spent in the area and minutes the reefer was on
 * there, each with display text, and a percentage label.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class ReeferAreaTotal
    {
        public Int32 LocationAreaPKey { get; set; }

        public string Description { get; set; }

        public double TotalInLocationMinutes { get; set; }

        public string TotalInLocationMinutesDisplay { get; set; }

        public double TotalOnTimeMinutes { get; set; }

        public string TotalOnTimeMinutesDisplay { get; set; }

        public string PctDisplay { get; set; }
    }
}
