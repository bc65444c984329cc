/*
 * Temperature reading with a humidity byte and optional three-axis accelerometer and magnetometer
 * values; the axis fields stay null unless payload type 8 carries them.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsRecTemperature : StsRecBase
    {
        public StsRecTemperature(string name, uint recId, long address, DateTime? dt, float temp, int reason, byte bat) 
            : base(name, recId, address, dt, temp, reason, bat)
        {
        }


        public byte Humidity { get; set; }
        public sbyte? AccelX { get; set; }
        public sbyte? AccelY { get; set; }
        public sbyte? AccelZ { get; set; }
        public sbyte? MagnetX { get; set; }
        public sbyte? MagnetY { get; set; }
        public sbyte? MagnetZ { get; set; }
    }
}
