/*
 * Reefer totals for one location, holding on-time and in-location minutes with display text, a
 * percentage label and per-area totals. It is the element type of ReeferDetailSummary's list.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    public class ReeferLocationTotal
    {
        /// <summary>
        /// Creates the area list empty, so areas can be appended at once.
        /// </summary>
        public ReeferLocationTotal()
        {
            ReeferAreaTotals = new List<ReeferAreaTotal>();
        }

        public Int32 LocationPKey { get; set; }

        public string Description { get; set; }

        public double TotalOnTimeMinutes { get; set; }

        public string TotalOnTimeMinutesDisplay { get; set; }

        public double TotalInLocationMinutes { get; set; }

        public string TotalInLocationMinutesDisplay { get; set; }

        public string PctDisplay { get; set; }

        public List<ReeferAreaTotal> ReeferAreaTotals { get; set; }
    }
}
