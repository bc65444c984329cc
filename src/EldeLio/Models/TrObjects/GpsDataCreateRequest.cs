/*
 * Carries a GpsDatas list together with one sample's fields laid out flat.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GpsDataCreateRequest
    {
        public List<GpsData> GpsDatas { get; set; }

        public long AdminGatewayDeviceID { get; set; }
        public long? AdminContainerPKey { get; set; }

        public DateTime TimeStamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Speed { get; set; }

        public short Heading { get; set; }

        public short Altitude { get; set; }

        public double Odometer { get; set; }
        public double UnitOdometer { get; set; }
        public float Dilution { get; set; }
        public byte NumOfSats { get; set; }
        /// <summary>
        /// IsHighRes is a byte here but a bool on GpsData, so copying between the two needs a
        /// conversion.
        /// </summary>
        public byte IsHighRes { get; set; }
    }
}
