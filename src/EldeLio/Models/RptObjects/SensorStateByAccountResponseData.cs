using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    //This derived class returned to client - Metadata for clients (for List of Sensors for an account in app)

    public class SensorStateByAccountResponseData : SensorState
    {
        // Metadata for clients (for List fo sensors for an account in app) or; adminrest/SensorManager uses this to display wasp in the sensor grid for an account
        public string HexDeviceID { get; set; }
        /// <summary>
        /// HexDeviceID and HexLastGatewayID are hex text forms of DeviceID and LastGatewayID, added
        /// for display.
        /// </summary>
        public string HexLastGatewayID { get; set; }
        

        public long? SPointPkey { get; set; }           // Persistent across sensor swaps
        public long? SPointContainerPkey { get; set; }  // From latest upload info; not necessarily the same as sspoint container if changed org and not updated
        public string SPointDescriptionID { get; set; }
        public string SPointDescription { get; set; }

        /// <summary>
        /// LastGPoint* fields describe the gateway point last seen, not the sensor's own point.
        /// </summary>
        public long? LastGPointPkey { get; set; }
        public long? LastGPointContainerPkey { get; set; }    //Recent container
        public string LastGPointDescriptionID { get; set; }
        public string LastGPointDescription { get; set; }
        
       
    }
}
