/*
 * Raw text of one row from an SPoint import, with every field kept as a string, plus a record of
 * per-column validation results. SetRowValidation is called once per checked column. It adds that
 * column's info, collects any error message and marks the row invalid, and it flags columns whose
 * source and destination text differ.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class SPointImportDataGridItem
    {
        /// <summary>
        /// Starts with a fresh validation record, so SetRowValidation can add to it at once.
        /// </summary>
        public SPointImportDataGridItem()
        {
            RowValidation = new ImpRowValidation();
        }

        public string SPointPKey { get; set; }

        public string UnitDescription { get; set; }

        public string GatewayDeviceID { get; set; }

        public string SPointID { get; set; }
        
        public string SPointDescription { get; set; }

        public string SPointDeviceID { get; set; }

        public string DataRangeDescription { get; set; }

        public string DeviceInstallDate { get; set; }

        public string SecondaryDescription { get; set; }

        public string UsageType { get; set; }

        public string AlertingHoursSetting { get; set; }

        public string TemperatureServiceEnabled { get; set; }

        public string HumidityServiceEnabled { get; set; }

        public string ReeferServiceEnabled { get; set; }

        public string RollDoorServiceEnabled { get; set; }

        public string SwingDoor1ServiceEnabled { get; set; }

        public string SwingDoor2ServiceEnabled { get; set; }

        public string SwingDoor3ServiceEnabled { get; set; }

        public string ReeferType { get; set; }

        public string AlertTriggerMinutes { get; set; }

        public string CautionTriggerMinutes { get; set; }

        public string CorrectiveActionCategoryText { get; set; }

        public ImpRowValidation RowValidation { get; set; }

        /// <summary>
        /// Appends one column entry on every call, even when there is no error and the values are
        /// equal, so calling it twice for one column gives two entries.
        /// </summary>
        public void SetRowValidation(string column, string source, string destination, string error)
        {
            // Recreates the record if a caller has set it to null.
            if (RowValidation == null)
            {
                RowValidation = new ImpRowValidation(); 
            }
            ImpColumnInfo columnInfo = new ImpColumnInfo()
            {
                ColumnName = column
            };
            
            // A null or empty error means the column passed. Row validity is only ever set to
            // false here, so one failing column keeps the whole row invalid.
            if (!String.IsNullOrEmpty(error))
            {
                RowValidation.ValidationErrorMessage.Add(error);
                
                columnInfo.ColumnError = error;
                
                RowValidation.IsValid = false;
            }
            
            // String != is an ordinal comparison: null and empty count as different, and "ABC"
            // against "abc" counts as a change.
            if (source != destination)
            {
                columnInfo.IsDiff = true;
            }

            RowValidation.ColumnInfos.Add(columnInfo);
        }
    }
}
