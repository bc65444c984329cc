/*
 * Returns sensor points for a gateway address. The constructor starts Result at UnknownError and
 * SPoints at null, so an unfilled response reports an error with no list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class SPointsByGatewayAddressResponse
    {
        public enum EResult
        {
            Success,
            UnknownError,
            NotInUnit,
            NoSPoints
        }
        public EResult Result { get; set; }
        public List<SPoint> SPoints { get; set; }

        public SPointsByGatewayAddressResponse()
        {
            this.Result = EResult.UnknownError;
            this.SPoints = null;
        }
    }
}
