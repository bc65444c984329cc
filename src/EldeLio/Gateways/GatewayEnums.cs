/*
 * Numeric codes for gateway configuration request kinds, a byte-sized operational mode, and
 * gateway response tokens.
 */
namespace EldeLio.Gateways
{
    public enum EGatewayConfigType
    {
        CompleteConfig = 1,
        SensorsWhitelist = 2,
        GatewayId = 3,
        Reboot = 4,
    }

    public enum EGatewayOperationalMode : byte
    {
        Normal_Cellular_Only = 0,
        Normal_With_WiFiEnabled = 1,
        Cell_Modem_test_mode = 2,
        WiFi_Flash_Agent = 3,
        WiFi_UTF_Agent = 4,
        WiFi_Art2_Mode = 5,
    }

    public enum EGatewayResponseTokens
    {
        Nop = 0,
        Err = 1,
        Sid = 2,
        Crc = 3,
        Utc = 4,
        Src = 5,
        Alert = 6,
        Cfg = 7,
        Reboot = 8,
        Ota = 9,
        SensorsCfg = 10,
        /// <summary>
        /// Ext1 to Ext6 fill 250 to 255, the top of a byte's range, although this enum is
        /// int-based.
        /// </summary>
        Ext1 = 250,
        Ext2 = 251,
        Ext3 = 252,
        Ext4 = 253,
        Ext5 = 254,
        Ext6 = 255,
    }
}
