/*
 * Response that pairs a gateway's state with its admin point record.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayStateByAccountResponseData
    {
        public GatewayState GWState { get; set; }


        public EldeLio.Models.AdminObjects.GPoint GWPoint { get; set; }

        /// <summary>
        /// Both parts are created here, so neither is null after construction.
        /// </summary>
        public GatewayStateByAccountResponseData()
        {
            GWState = new GatewayState();
            GWPoint = new EldeLio.Models.AdminObjects.GPoint();
        }




    }
}
