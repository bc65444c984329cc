/*
 * Update of one transaction chosen by PKey. Status and both dates are nullable, so a request can
 * carry only some of them.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionUpdateRequestData
    {
        public int PKey { get; set; }

        public EGatewayTransactionStatus? Status { get; set; }
        public DateTime? UploadDate { get; set; }
        public DateTime? ConfirmationDate { get; set; }
        public byte[] UploadArray { get; set; }
    }
}
