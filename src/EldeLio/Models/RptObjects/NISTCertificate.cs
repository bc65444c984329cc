/*
 * Record of one NIST calibration certificate for a device, extending ImportGridItem. Most
 * certificate fields are kept as text. PKey, NistTimestamp, DeviceID, SourceFileTimestamp and
 * CreateDatetime are typed values. NISTCertificateReadRequest looks a certificate up by DeviceID
 * and NistTimestamp.
 */
using System;
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.RptObjects
{
    public class NISTCertificate : ImportGridItem
    {
        public long PKey { get; set; }
        public DateTime NistTimestamp { get; set; }

        public long DeviceID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// NistDateTime and NistTime are text held apart from the typed NistTimestamp, and nothing
        /// here converts between them.
        /// </summary>
        public string NistDateTime { get; set; }
        public string NistTime { get; set; }
        /// <summary>
        /// Temperatures, variance and pass/fail are stored as text, so any numeric comparison needs
        /// parsing first.
        /// </summary>
        public string SensorTempC { get; set; }
        public string Battery { get; set; }
        public string SensorTempC_1 { get; set; }
        public string NistTempC { get; set; }
        public string VarianceTempC { get; set; }
        public string PassFail { get; set; }
        public string NistAssetID { get; set; }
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
        public string SourceFile { get; set; }
        public string SourceFileDate { get; set; }
        public string RequiredTolerance { get; set; }
        /// <summary>
        /// Typed counterpart of the text SourceFileDate. It is nullable, so it can stay unset when
        /// the text does not parse.
        /// </summary>
        public DateTime? SourceFileTimestamp { get; set; }
        public DateTime CreateDatetime { get; set; }

        public NISTCertificate()
        { }
    }
}
