/*
 * Holds the full configuration of one gateway device, keyed by GatewayDeviceID: server endpoints,
 * two Wi-Fi profiles, and BLE, GPS, cellular APN, DNS and whitelist settings. The constructor
 * fills defaults through SetDefaults. SetWhitelist rewrites the fixed-size sensor whitelist array
 * from a list of sensor ids, converted to hex by AddressUtils. The length constants state limits
 * for the string and array members, but this class applies only the two array sizes.
 */
using EldeLio.Models.TrObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Gateways;

namespace EldeLio.Models.RptObjects
{
    public class GatewayConfig
    {
        /// <summary>
        /// SetDefaults uses these two values to size the whitelist arrays; the length limits that
        /// follow are not checked anywhere in this class.
        /// </summary>
        public const Int32 MaxWhitelistedSensors = 8;
        public const Int32 MaxWhitelistedOutgoingUrls = 8;
        public const Int32 MaxUrlLen = 63;
        public const Int32 MaxSsidLen = 32;
        public const Int32 MaxPassLen = 63;
        public const Int32 MaxIpLen = 15;
        public const Int32 MaxApnNameLen = 63;
        public const Int32 MaxApnUserName = 31; // spec says 30 but then API will reject our input
        public const Int32 MaxApnPassLen = 31;

        public GatewayConfig()
        {
            SetDefaults();
        }

        /// <summary>
        /// Can also be called later to reset the object; it assigns new whitelist arrays, dropping
        /// earlier entries. Members it skips, such as ServerUrl_3, WifiSsid_2, the static IP
        /// fields, APN, DNS, GatewayDeviceID and SensorWhitelistEnable, keep whatever they held,
        /// which right after construction is the type default.
        /// </summary>
        public void SetDefaults()
        {
            ServerUrl_1 = "primary-server.example";
            ServerUrl_1Port = 80;
            ServerUrl_2 = "secondary-server.example";
            ServerUrl_2Port = 80;
            // Port 3 gets a default even though ServerUrl_3 itself is not assigned.
            ServerUrl_3Port = 80;
            WifiAuthType_1 = EAuthType.Open;
            WifiSsid_1 = "site-wifi";
            WifiPassword_1 = "<wifi-password>";
            WifiDhcpEnabled_1 = true;
            WifiAuthType_2 = EAuthType.Open;
            WifiDhcpEnabled_2 = true;
            AlarmLightFlashRate = 0;
            DataUploadInterval = 300;
            WifiRedetectRate = 300;
            NetworkConnectionReattemptRate = 300;
            ServiceDataLoggers = false;
            BleMinimumDataLogAge = 240;
            BleMaxTripDuration = 4;
            BleIgnoreListExpirationAge = 1;
            GpsMode = EGpsMode.HighResolution;
            GpsUpdateInterval = 600;
            GpsStopInterval = 10;
            // Both arrays get 8 slots from the constants; the slots start null until SetWhitelist
            // or a caller fills them.
            SensorWhiteListMacAddress = new string[MaxWhitelistedSensors];
            OutgoingUrlWhitelistItem = new string[MaxWhitelistedOutgoingUrls];
            OperationalMode = EGatewayOperationalMode.Normal_Cellular_Only;
            ServiceRegularSensorDownloads = false;
            CollectAdvertisements = true;
            CellularContinuous = true;
            EnableLookback = false;
        }
        public long GatewayDeviceID { get; set; }
        public DateTime LastUpdate { get; set; }

        public String ServerUrl_1 { get; set; }
        public Int32 ServerUrl_1Port { get; set; }
        public String ServerUrl_2 { get; set; }
        public Int32 ServerUrl_2Port { get; set; }
        public String ServerUrl_3 { get; set; }
        public Int32 ServerUrl_3Port { get; set; }

        public EAuthType WifiAuthType_1 { get; set; }
        public String WifiSsid_1 { get; set; }
        public String WifiPassword_1 { get; set; }
        public Boolean WifiDhcpEnabled_1 { get; set; }
        public string WifiStaticIP_1 { get; set; }
        public String WifiIPMask_1 { get; set; }
        public String WifiGateway_1 { get; set; }

        public EAuthType WifiAuthType_2 { get; set; }
        public String WifiSsid_2 { get; set; }
        public String WifiPassword_2 { get; set; }
        public Boolean WifiDhcpEnabled_2 { get; set; }
        public string WifiStaticIP_2 { get; set; }
        public String WifiIPMask_2 { get; set; }
        public String WifiGateway_2 { get; set; }

        public String WifiMacAddress { get; set; }

        public string BleMacAddress { get; set; }
        public Boolean DisconnectFromWiFi { get; set; }

        public Int32 AlarmLightFlashRate { get; set; }
        public Int32 DataUploadInterval { get; set; }
        public Int16 WifiRedetectRate { get; set; }
        public Int16 NetworkConnectionReattemptRate { get; set; }
        public Boolean ServiceDataLoggers { get; set; }
        public Int16 BleMinimumDataLogAge { get; set; }
        public Byte BleMaxTripDuration { get; set; }
        public Int16 BleIgnoreListExpirationAge { get; set; }

        public EGpsMode GpsMode { get; set; }

        public String[] SensorWhiteListMacAddress { get; set; }
        public Boolean SensorWhitelistEnable { get; set; }
        public Int32 GpsUpdateInterval { get; set; }
        public Int32 GpsStopInterval { get; set; }
        public String AccessPointName { get; set; }
        public String ApnUserName { get; set; }
        public String ApnPassword { get; set; }

        public String[] OutgoingUrlWhitelistItem { get; set; }
        public Boolean OutgoingUrlWhiteListEnable { get; set; }
        public String DnsAddress_1 { get; set; }
        public String DnsAddress_2 { get; set; }
        public EGatewayOperationalMode OperationalMode { get; set; }
        public Boolean ServiceRegularSensorDownloads { get; set; }
        public Boolean CollectAdvertisements { get; set; }
        public bool EnableLookback { get; set; }

        /// <summary>
        /// Fills each of the first 8 slots: slot i gets sensors[i] as hex via
        /// AddressUtils.LongToHex in Smart syntax, and slots past the list's count get
        /// string.Empty, so entries from an earlier call do not linger. A null list makes
        /// sensors?.Count null and the comparison false, which clears all 8 slots; ids after the
        /// eighth are ignored. The array needs at least 8 elements, or the loop throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetWhitelist(List<long> sensors)
        {
            for(var i=0; i<8; i++)
            {
                if( i < sensors?.Count)
                {
                    SensorWhiteListMacAddress[i] = AddressUtils.LongToHex(sensors[i],AddressUtils.HexAddressSyntax.Smart);
                }
                else
                {
                    SensorWhiteListMacAddress[i] = string.Empty;
                }
            }
        }

        public bool CellularContinuous { get; set; }
    }
}
