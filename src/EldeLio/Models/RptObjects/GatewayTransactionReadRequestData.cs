/*
 * Selects one gateway transaction by key, with a flag about its upload array. PKey is long here,
 * while GatewayTransaction.PKey is int.
 */
namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionReadRequestData
    {
        public long PKey { get; set; }


        public bool HasUploadArray { get; set; }



    }
}
