/*
 * Same fields as GatewayTransaction without PKey. The new key comes back in
 * GatewayTransactionCreateResponseData.NewGatewayTransactionPKey.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionCreateRequestData
    {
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
