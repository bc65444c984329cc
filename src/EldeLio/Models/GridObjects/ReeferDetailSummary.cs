/*
 * Reefer summary for one unit and location, with time-in-location and on-time totals both in
 * minutes and as text, a percentage label, and a list of per-location totals.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    public class ReeferDetailSummary
    {
        /// <summary>
        /// Starts the list empty, so location totals can be added without a null check.
        /// </summary>
        public ReeferDetailSummary()
        {
            ReeferLocationTotals = new List<ReeferLocationTotal>();
        }

        public string UnitToken { get; set; }

        public string UnitDescriptionID { get; set; }

        public string UnitDescription { get; set; }

        public string LocationDescription { get; set; }

        public string TotalTimeInLocationDisplay { get; set; }

        public double TotalTimeInLocationMinutes { get; set; }

        public string TotalOnTimeDisplay { get; set; }

        public double TotalOnTimeInMinutes { get; set; }

        public string PctDisplay { get; set; }

        public Nullable<Int32> LocationPKey { get; set; }

        public List<ReeferLocationTotal> ReeferLocationTotals { get; set; }
    }
}
