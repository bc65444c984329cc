/*
 * Filter for listing gateway transactions. Each nullable field is one criterion, and the From/To
 * pairs bound the creation, upload and confirmation dates. Status and Source are bytes here,
 * unlike the enum on GatewayTransaction, so the enum value must be cast.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionsReadRequestData
    {
        //Filter
        public long? GatewayDeviceID { get; set; }
        public byte? Status { get; set; }
        public DateTime? FromCreationDate { get; set; }
        public DateTime? ToCreationDate { get; set; }
        public DateTime? FromUploadDate { get; set; }
        public DateTime? ToUploadDate { get; set; }
        public DateTime? FromConfirmationDate { get; set; }
        public DateTime? ToConfirmationDate { get; set; }
        public long? UserPKey { get; set; }
        public byte? Source { get; set; }

    }
}
