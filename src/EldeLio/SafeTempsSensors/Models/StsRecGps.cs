/*
 * One GPS fix. IsHighRes marks fixes built or updated from the double-precision G#2/G#3 messages,
 * while G#1 fixes use float coordinates and a zero odometer.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;
    
    public class StsRecGps
    {
        public bool IsHighRes { get; set; }
        public DateTime TimeStamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Speed { get; set; }
        public short Heading { get; set; }
        public short Altitude { get; set; }
        public float Dilution { get; set; }
        public byte NumOfSats { get; set; }
        public double Odometer { get; set; }
    }
}
