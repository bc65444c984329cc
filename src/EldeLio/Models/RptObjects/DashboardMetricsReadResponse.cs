/*
 * Holds dashboard totals, each as a long and as a separate display string, wrapped in a read
 * response.
 */
namespace EldeLio.Models.RptObjects
{
    public class DashboardMetricsGridItem
    {
        public long TotalTemperatureReadings { get; set; }
        public long TotalGateways { get; set; }
        public long TotalSensors { get; set; }
        public long TotalNotifications { get; set; }
        public long TotalOdometerKms { get; set; }
        public long TotalGps { get; set; }

        /// <summary>
        /// The Display strings are independent properties; nothing here formats them from the long
        /// totals, so both must be filled.
        /// </summary>
        public string TotalTemperatureReadingsDisplay { get; set; }
        public string TotalGatewaysDisplay { get; set; }
        public string TotalSensorsDisplay { get; set; }
        public string TotalNotificationsDisplay { get; set; }
        public string TotalOdometerKmsDisplay { get; set; }
        public string TotalGpsDisplay { get; set; }
    }

    public class DashboardMetricsReadResponse
    {
        public DashboardMetricsGridItem DashboardMetricsGridItem { get; set; }
    }
}
