/*
 * Holds one utilization summary row per admin container: utilization percentage, retail and
 * warehouse stop counts, average stop and total duration values, total distance from previous
 * locations, and reefer on and off hours. Numeric fields sit beside string Display and Export
 * variants of the same figures, and the reefer totals exist only as strings.
 */
using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.TrObjects
{
    public class UnitsUtilGridItem
    {
        public long AdminContainerPKey { get; set; }

        public string UnitDescriptionID { get; set; }

        public string Description { get; set; }

        public double UtilizationPct { get; set; }

        public string UtilizationPctDisplay { get; set; }

        public int RetailStops { get; set; }

        public double RetailStopAvg { get; set; }

        public string RetailStopAvgDisplay { get; set; }

        public double RetailTotalDurationMins { get; set; }

        public string RetailTotalDurationMinsDisplay { get; set; }

        public string RetailTotalDurationMinsExport { get; set; }

        public int WarehouseStops { get; set; }

        public double WarehouseStopAvg { get; set; }

        public string WarehouseStopAvgDisplay { get; set; }

        public double WarehouseTotalDurationMins { get; set; }

        public string WarehouseTotalDurationMinsDisplay { get; set; }

        public string WarehouseTotalDurationMinsExport { get; set; }


        public double TotalDistFromPrevLocation { get; set; }

        public string TotalDistFromPrevLocationDisplay { get; set; }

        public string TotalReeferOnHrs { get; set; }

        public string TotalReeferOffHrs { get; set; }

    }
}
