/*
 * One row of a gateway time-gap grid, showing two consecutive uploads side by side. Fields
 * prefixed Last describe the earlier upload and unprefixed ones the later upload. TotalGap holds
 * the difference between their upload dates.
 */
using System;
using EldeLio.Models.SrcObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTimeGapGridItem
    {
        public long AccountContainerPKey { get; set; }
        public string AccountDescription { get; set; }
        public string UnitDescription { get; set; }
        public int TotalGap { get; set; }  // The difference between the upload dates of the previous file and the current file.

        public long LastPKey { get; set; }
        public long PKey { get; set; }

        /// <summary>
        /// The display strings are set separately from these DateTime values, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        public DateTime LastUploadDate { get; set; }
        public DateTime UploadDate { get; set; }
        public string LastUploadDateDisplay { get; set; }
        public string UploadDateDisplay { get; set; }
        /// <summary>
        /// Processing status of each of the two uploads, using ESourceDataProcStatus.
        /// </summary>
        public ESourceDataProcStatus LastProcStatus { get; set; }
        public ESourceDataProcStatus ProcStatus { get; set; }
        public string GatewayAddress { get; set; }
        public long LastGatewayId { get; set; }
        public long GatewayId { get; set; }
        public long LastSensorId { get; set; }
        public long SensorId { get; set; }
        public int LastRecCount { get; set; }
        public int RecCount { get; set; }
        public int LastErrCount { get; set; }
        public int ErrCount { get; set; }
        public string FileDesc { get; set; }
        public int CycleDuration { get; set; }

    }
}
