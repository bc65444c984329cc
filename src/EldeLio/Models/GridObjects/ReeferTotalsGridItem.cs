/*
 * Reefer totals row for one unit in an account: run time and on time as numbers, each with plain
 * and hour-based display text, plus the unit-state totals for run time and on time.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class ReeferTotalsGridItem
    {
        public string AccountDescription { get; set; }

        public string UnitDescriptionID { get; set; }

        public string UnitDescription { get; set; }

        public Int64 AdminContainerPKey { get; set; }

        public double TotalRunTime { get; set; }

        public string TotalRunTimeDisplay { get; set; }

        public string TotalRunTimeHoursDisplay { get; set; }

        public double TotalOnTime { get; set; }

        public string TotalOnTimeDisplay { get; set; }

        public string TotalOnTimeHoursDisplay { get; set; }

        public double UnitStateTotalReeferRunTime { get; set; }

        public double UnitStateTotalReeferOnTime { get; set; }

        public string UnitStateTotalReeferRunTimeHoursDisplay { get; set; }
    }
}
