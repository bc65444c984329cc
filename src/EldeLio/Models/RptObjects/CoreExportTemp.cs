using System;

namespace EldeLio.Models.RptObjects
{
    public class CoreExportTemp
    {
        public Int64 SensorID { get; set; }
        public Int64 GatewayID { get; set; }
        public Int32 RecordID { get; set; }
        public DateTime Timestamp { get; set; }
        public float Temperature { get; set; }
        public byte? BatteryLevel { get; set; }
        public byte? Humidity { get; set; }
        /// <summary>
        /// The raw signed byte times 0.001984 gives g, for example 100 is about 0.198 g.
        /// </summary>
        public sbyte? AccelX { get; set; } //g-force increments of 0.001984
        public sbyte? AccelY { get; set; } //g-force increments of 0.001984
        public sbyte? AccelZ { get; set; } //g-force increments of 0.001984
        /// <summary>
        /// The raw signed byte times 0.006336 gives Tesla, for example -10 is about -0.063.
        /// </summary>
        public sbyte? MagnetX { get; set; } //Tesla increments of 0.006336
        public sbyte? MagnetY { get; set; } //Tesla increments of 0.006336
        public sbyte? MagnetZ { get; set; } //Tesla increments of 0.006336
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

    }
}
