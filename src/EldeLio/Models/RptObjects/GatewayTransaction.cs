/*
 * One stored gateway transaction: status, creation time, nullable upload and confirmation times,
 * an upload byte payload, and the optional user and the source byte.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransaction
    {
        public int PKey { get; set; }
        public long GatewayDeviceID { get; set; }
        public EGatewayTransactionStatus Status { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? UploadDate { get; set; }
        public DateTime? ConfirmationDate { get; set; }
        public byte[] UploadArray { get; set; }

        public long? UserPKey { get; set; }
        public byte Source { get; set; }
    }

    
}
