/*
 * Describes one NIST calibration row of an import grid, adding columns to ImportGridItem. Every
 * column is a string: the date and time are split into NistDate and NistTime, the temperatures and
 * variance are text, and PassFail and QaApproved are not booleans, so none of them is parsed here.
 * ImpNistDocument lists NISTCertificate objects rather than this type.
 */
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.ImportObjects
{
    public class ImpNistGridItem : ImportGridItem
    {
        public string SerialNumber { get; set; }
        public string NistDate { get; set; }
        public string NistTime { get; set; }
        public string SensorTempC { get; set; }
        public string Battery { get; set; }
        public string NistTempC { get; set; }
        public string VarianceTempC { get; set; }
        public string PassFail { get; set; }
        public string NistProbeAssetID { get; set; }
        public string Description { get; set; }
        public string CalibrationCertificate { get; set; }
        public string CalibrationValidityStartDate { get; set; }
        public string CalibrationValidityEndDate { get; set; }
        public string Operator { get; set; }
        public string WI { get; set; }
        public string ProductionFacility { get; set; }
        public string Model { get; set; }
        public string BatchWorkOrder { get; set; }
        public string PartNumber { get; set; }
        public string Revision { get; set; }
        public string QaApproved { get; set; }
    }
}
