/*
 * One GPS sample from a gateway device with position, motion, satellite and odometer values, plus
 * a processing status that starts as NotProcessed.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
    public class GpsData
    {
        // caution: Constructor get executed!
        public long PKey { get; set; }
        public long AdminGatewayDeviceID { get; set; }
        public long? AdminContainerPKey { get; set; }
        public DateTime TimeStamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Speed { get; set; }
        public short Heading { get; set; }
        public short Altitude { get; set; }
        public float Dilution { get; set; }
        public byte NumOfSats { get; set; }
        public double Odometer { get; set; }
        public double UnitOdometer { get; set; }
        public bool IsHighRes { get; set; }
        public EGpsDataProcStatus ProcStatus { get; set; }

        public GpsData() { ProcStatus = EGpsDataProcStatus.NotProcessed;}

        /// <summary>
        /// A sample counts as moving only when its speed reaches minSpeed and its dilution stays at
        /// or below maxDilution. With the defaults, Speed 5 and Dilution 7 pass, while Speed 4.9 or
        /// Dilution 7.1 fail.
        /// </summary>
        public bool IsInMotion(float minSpeed = 5f, float maxDilution = 7f)
        {
            return (this.Speed >= minSpeed && this.Dilution <= maxDilution);
        }
    }
}
