/*
 * One exported unit row in which every column is text except Labels, which is a list of strings.
 * Odometer, reefer run and reefer on values each come with a display timestamp column, and the two
 * reefer values also have a processing column.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ExportObjects
{
    public class ExpUnitGridItem
    {
        public String DescriptionID { get; set; }
        public String Description { get; set; }
        public String IntegrationStatus { get; set; }
        public String CustomLink { get; set; }
        public String GatewayDeviceID { get; set; }
        public String UnitType { get; set; }
        public String UnitClass { get; set; }
        public String StartingOdometer { get; set; }
        public String OdometerTimestampDisplay { get; set; }
        public String ReeferType { get; set; }
        public String ReeferRunProcessing { get; set; }
        public String ReeferRun { get; set; }
        public String ReeferRunTimestampDisplay { get; set; }
        public String ReeferOnProcessing { get; set; }
        public String ReeferOn { get; set; }
        public String ReeferOnTimestampDisplay { get; set; }
        public String ReeferInactivityAlertsSuppression { get; set; }
        /// <summary>
        /// Labels is not created here, so it may be null when the row is exported.
        /// </summary>
        public List<String> Labels { get; set; }
        public String ExtendedInfo { get; set; }
    }
}
