/*
 * Looks up a certificate by device and optional NIST timestamp within an admin container.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class NISTCertificateReadRequest
    {
        public long AdminContainerPkey { get; set; }


        public long DeviceID { get; set; }
        public DateTime? NistTimestamp { get; set; }
    }
}
