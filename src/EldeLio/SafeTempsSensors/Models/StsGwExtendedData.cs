/*
 * Optional gateway extension fields, where Services is a raw bit mask matching the
 * EGatewayServices flags; for example, 0b101 means AlertLed and Gps.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsGwExtendedData
    {
        [Flags]
        public enum EGatewayServices : ushort
        {
            Cfg2 = 0b_0000_0010,
            AlertLed = 0b_0000_0001,
            Gps = 0b_0000_0100
        }

        public ushort Services { get; set; }
        public int? ConfigurationId { get; set; }
        public int? BleFirmwareVersion { get; set; }
    }
}
