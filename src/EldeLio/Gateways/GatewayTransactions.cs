/*
 * Builds the byte payloads sent to a gateway and turns received configuration item values back
 * into text. Each public Build method creates its own MemoryStream and BinaryWriter, appends
 * records through the Output helpers and the AddConfigItem overloads, and returns the collected
 * bytes. A configuration record is laid out as the Cfg token, a length byte counting the item id
 * plus the value, the item id, then the value. The C# type of the value argument picks the
 * AddConfigItem overload, so the casts at each call decide how many bytes the value takes on the
 * wire. FormatCfgItemValue does the reverse for one item, given its id and where its value starts
 * in a buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EldeLio.Models.RptObjects;
using EldeLio.Models.TrObjects;
using EldeLio.Utils;

namespace EldeLio.Gateways
{
    public static class GatewayTransactions
    {
        /// <summary>
        /// Number of sensor whitelist slots. OutputSensorsWhitelist writes exactly this many MAC
        /// records and reads indices 0 to 7 of config.SensorWhiteListMacAddress, so that array must
        /// hold at least eight entries.
        /// </summary>
        const int SensorWhitelistCount = 8;
        /// <summary>
        /// Number of outgoing URL slots written by OutputOutgoingUrls, which reads indices 0 to 7
        /// of config.OutgoingUrlWhitelistItem.
        /// </summary>
        const int OutgoingUrlWhitelistCount = 8;

        /// <summary>
        /// The type picks which groups of records are written, and a type with no case writes no
        /// group. A ConfigurationID record is added after the group when configId is above zero.
        /// For example, Reboot with configId 5 yields only the two reboot bytes.
        /// </summary>
        public static byte[] BuildConfigTransaction(GatewayConfig config, EGatewayConfigType type, int configId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            // Reboot clears this so the reboot command is never followed by a ConfigurationID
            // record.
            bool configIdSupported = true;

            switch (type)
            {
                case EGatewayConfigType.CompleteConfig:
                    OutputServerUrls(bw, config);
                    OutputCustomerWiFi(bw, config);
                    OutputMacAddresses(bw, config);
                    OutputFunctionality(bw, config);
                    OutputTransport(bw, config);
                    OutputSensorsWhitelist(bw, config);
                    OutputApn(bw, config);
                    OutputOutgoingUrls(bw, config);
                    OutputDnsAddresses(bw, config);
                    break;

                case EGatewayConfigType.SensorsWhitelist:
                    OutputSensorsWhitelist(bw, config);
                    break;

                case EGatewayConfigType.GatewayId:
                    OutputBleAddress(bw, config);
                    break;

                case EGatewayConfigType.Reboot:
                    OutputReboot(bw);
                    configIdSupported = false;
                    break;
            }

            // A configId of zero or less is left out here, whereas the Mega, WiFi-only and
            // whitelist builders always append it.
            if (configIdSupported && configId > 0)
                OutputConfigId(bw, configId);

            return bytes.ToArray();
        }

        /// <summary>
        /// Sends the file name as a single AddCommand record with the Ota token. AddCommand lowers
        /// the 255 limit to 253. For example, "fw.bin" gives the Ota token, the length byte 7, six
        /// ASCII bytes and a zero byte, nine bytes in all.
        /// </summary>
        public static byte[] BuildOtaTransaction(string fileName)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            AddCommand(bw, EGatewayResponseTokens.Ota, fileName, 255);

            return bytes.ToArray();
        }

        /// <summary>
        /// Writes a fixed set of eleven items and then always appends the configuration id, even
        /// when it is zero. BleMaxTripDuration is passed without a cast, so its declared type picks
        /// the overload, while FormatCfgItemValue reads this item back as a single byte.
        /// </summary>
        public static byte[] BuildMegaConfigTransaction(MegaConfigureGatewayConfig config, int configId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            AddConfigItem(bw, EGatewayConfigItems.OperationalMode, (byte)config.OperationalMode);
            AddConfigItem(bw, EGatewayConfigItems.CollectAdvertisements, config.CollectAdvertisements);
            AddConfigItem(bw, EGatewayConfigItems.AlarmToggleRate, (UInt16) config.AlarmLightFlashRate);
            AddConfigItem(bw, EGatewayConfigItems.DataUploadInterval, (UInt32)config.DataUploadInterval);
            AddConfigItem(bw, EGatewayConfigItems.FlagDataLoggerService, config.ServiceDataLoggers);
            AddConfigItem(bw, EGatewayConfigItems.ServiceRegularSensorDownloads, config.ServiceRegularSensorDownloads);
            AddConfigItem(bw, EGatewayConfigItems.GPSUpdateInterval, (UInt32)config.GpsUpdateInterval);
            AddConfigItem(bw, EGatewayConfigItems.GPSStopInterval, (UInt32)config.GpsStopInterval);
            AddConfigItem(bw, EGatewayConfigItems.CellularContinuous, config.CellularContinuous);
            AddConfigItem(bw, EGatewayConfigItems.MinimumDataLogAge, (UInt16) config.BleMinimumDataLogAge);
            AddConfigItem(bw, EGatewayConfigItems.MaximumTripDuration, config.BleMaxTripDuration);

            OutputConfigId(bw, configId);

            return bytes.ToArray();
        }

        /// <summary>
        /// Produces one 4-byte bool record and no configuration id.
        /// </summary>
        public static byte[] BuildLookbackTransaction(bool enableLookback)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            AddConfigItem(bw, EGatewayConfigItems.EnableLookback, enableLookback);

            return bytes.ToArray();
        }

        /// <summary>
        /// Writes the operational mode, the first WiFi network with the same length limits as
        /// OutputCustomerWiFi, both DNS addresses, and then always the configuration id.
        /// </summary>
        public static byte[] BuildWiFiOnlyTransaction(GatewayConfig config, int configId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            AddConfigItem(bw, EGatewayConfigItems.OperationalMode, (byte)config.OperationalMode);

            AddConfigItem(bw, EGatewayConfigItems.WifiAuth_1, (byte)config.WifiAuthType_1);
            AddConfigItem(bw, EGatewayConfigItems.WifiSSID_1, config.WifiSsid_1, 32);
            AddConfigItem(bw, EGatewayConfigItems.WifiPassword_1, config.WifiPassword_1, 63);
            AddConfigItem(bw, EGatewayConfigItems.WifiDHCPEnable_1, config.WifiDhcpEnabled_1);
            AddConfigItem(bw, EGatewayConfigItems.WifiStaticIP_1, config.WifiStaticIP_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiIPMask_1, config.WifiIPMask_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiGateway_1, config.WifiGateway_1, 15);

            AddConfigItem(bw, EGatewayConfigItems.DNSAddress_1, config.DnsAddress_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.DNSAddress_2, config.DnsAddress_2, 15);

            OutputConfigId(bw, configId);

            return bytes.ToArray();
        }

        /// <summary>
        /// A temporary GatewayConfig with the whitelist enabled is filled from devices by
        /// SetWhitelist. The enable record and all eight slot records are then written from it,
        /// followed by the configuration id.
        /// </summary>
        public static byte[] BuildWhitelistTransaction(List<Int64> devices, int configId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            var config = new GatewayConfig();
            config.SensorWhitelistEnable = true;
            config.SetWhitelist(devices);
            OutputSensorsWhitelist(bw, config);

            OutputConfigId(bw, configId);

            return bytes.ToArray();
        }

        /// <summary>
        /// Only the enable record is written, set to false. The eight slot records are not sent.
        /// </summary>
        public static byte[] BuildWhitelistClearTransaction(int configId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            OutputSensorsWhitelistClear(bw);

            OutputConfigId(bw, configId);

            return bytes.ToArray();
        }

        /// <summary>
        /// Uses its own layout with tag 10 instead of Cfg records. The trimming below removes
        /// entries from the caller's own lists, not from a copy.
        /// </summary>
        public static byte[] BuildSensorsCfgTransaction(byte sensorTypeFilter, List<long> sensors, List<byte[]> cfgPackets)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(bytes);

            if (sensors == null)
                sensors = new List<long>();
            if (cfgPackets == null)
                cfgPackets = new List<byte[]>();
            while (sensors.Count > 20) sensors.RemoveAt(20);
            while (cfgPackets.Count > 5) cfgPackets.RemoveAt(5);

            //  TAG          : 1
            //  LEN          : 1
            //  SENSORTYPE   : 1
            //  SENSORCNT    : 1
            //  SENSORLIST   : cnt * 6
            //  CFGCNT       : 1
            //  CFGPACKETS   : cnt * 20
            int paylen = 1 + 1 + sensors.Count * 6 + 1 + cfgPackets.Count * 20;

            bw.Write((byte)10);     //  TAG
            bw.Write((byte)paylen); //  LEN

            bw.Write(sensorTypeFilter);     //  SENSORTYPE
            bw.Write((byte)sensors.Count);  //  SENSORCNT
            foreach (var s in sensors)
            {
                byte[] tag6 = new byte[6];
                // Each sensor address is written as the 6 bytes produced by
                // BinUtils.SensorAddressToPayloadBytes, matching the 6 per sensor counted in LEN.
                BinUtils.SensorAddressToPayloadBytes(s, tag6, 0);
                bw.Write(tag6);
            }

            bw.Write((byte)cfgPackets.Count);   //  CFGCNT

            foreach (var cfg in cfgPackets)
            {
                // Every packet takes exactly 20 bytes so that LEN stays correct. Shorter packets
                // are padded with zeros, longer ones are cut to 20, and a null entry becomes 20
                // zero bytes.
                byte[] pkt20 = new byte[20];
                Array.Clear(pkt20, 0, 20);
                if (cfg != null)
                    Array.Copy(cfg, pkt20, (cfg.Length < 20) ? cfg.Length: 20);
                bw.Write(pkt20);
            }

            return bytes.ToArray();
        }

        #region Private Methods

        /// <summary>
        /// Writes three server URLs of up to 63 characters, each followed by its port as a 2-byte
        /// value.
        /// </summary>
        static void OutputServerUrls(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_1, config.ServerUrl_1, 63);
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_1Port, (UInt16) config.ServerUrl_1Port);
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_2, config.ServerUrl_2, 63);
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_2Port, (UInt16) config.ServerUrl_2Port);
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_3, config.ServerUrl_3, 63);
            AddConfigItem(bw, EGatewayConfigItems.ServerURL_3Port, (UInt16) config.ServerUrl_3Port);
        }

        /// <summary>
        /// Writes both WiFi networks in the same order. The SSID limit is 32, the password limit is
        /// 63, and the IP, mask and gateway limit is 15, which is enough for the longest dotted
        /// IPv4 text.
        /// </summary>
        static void OutputCustomerWiFi(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.WifiAuth_1, (byte) config.WifiAuthType_1);
            AddConfigItem(bw, EGatewayConfigItems.WifiSSID_1, config.WifiSsid_1, 32);
            AddConfigItem(bw, EGatewayConfigItems.WifiPassword_1, config.WifiPassword_1, 63);
            AddConfigItem(bw, EGatewayConfigItems.WifiDHCPEnable_1, config.WifiDhcpEnabled_1);
            AddConfigItem(bw, EGatewayConfigItems.WifiStaticIP_1, config.WifiStaticIP_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiIPMask_1, config.WifiIPMask_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiGateway_1, config.WifiGateway_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiAuth_2, (byte)config.WifiAuthType_2);
            AddConfigItem(bw, EGatewayConfigItems.WifiSSID_2, config.WifiSsid_2, 32);
            AddConfigItem(bw, EGatewayConfigItems.WifiPassword_2, config.WifiPassword_2, 63);
            AddConfigItem(bw, EGatewayConfigItems.WifiDHCPEnable_2, config.WifiDhcpEnabled_2);
            AddConfigItem(bw, EGatewayConfigItems.WifiStaticIP_2, config.WifiStaticIP_2, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiIPMask_2, config.WifiIPMask_2, 15);
            AddConfigItem(bw, EGatewayConfigItems.WifiGateway_2, config.WifiGateway_2, 15);
        }

        /// <summary>
        /// The MAC strings are parsed with AddressUtils.HexToLong and written as 7-length records
        /// carrying 6 address bytes.
        /// </summary>
        static void OutputMacAddresses(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItemMac(bw, EGatewayConfigItems.WifiMAC, AddressUtils.HexToLong(config.WifiMacAddress));
            AddConfigItemMac(bw, EGatewayConfigItems.BLEMAC, AddressUtils.HexToLong(config.BleMacAddress));
        }

        /// <summary>
        /// Used by the GatewayId type, which sends only the BLE MAC record.
        /// </summary>
        static void OutputBleAddress(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItemMac(bw, EGatewayConfigItems.BLEMAC, AddressUtils.HexToLong(config.BleMacAddress));
        }

        /// <summary>
        /// Several of these items are also written by BuildMegaConfigTransaction with the same
        /// casts, so a given item has the same width from either builder.
        /// </summary>
        static void OutputFunctionality(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.FlagWifiDisconnect, config.DisconnectFromWiFi);
            AddConfigItem(bw, EGatewayConfigItems.CellularContinuous, config.CellularContinuous);
            AddConfigItem(bw, EGatewayConfigItems.AlarmToggleRate, (UInt16) config.AlarmLightFlashRate);
            AddConfigItem(bw, EGatewayConfigItems.DataUploadInterval, (UInt32)config.DataUploadInterval);
            AddConfigItem(bw, EGatewayConfigItems.WifiRedetectRate, (UInt16)config.WifiRedetectRate);
            AddConfigItem(bw, EGatewayConfigItems.NetworkReconnectRate, (UInt16)config.NetworkConnectionReattemptRate);
            AddConfigItem(bw, EGatewayConfigItems.OperationalMode, (byte)config.OperationalMode);
            AddConfigItem(bw, EGatewayConfigItems.ServiceRegularSensorDownloads, config.ServiceRegularSensorDownloads);
            AddConfigItem(bw, EGatewayConfigItems.CollectAdvertisements, config.CollectAdvertisements);
        }

        /// <summary>
        /// Writes the data logger and GPS items. Like the Mega builder, it passes
        /// BleMaxTripDuration without a cast.
        /// </summary>
        static void OutputTransport(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.FlagDataLoggerService, config.ServiceDataLoggers);
            AddConfigItem(bw, EGatewayConfigItems.MinimumDataLogAge, (UInt16)config.BleMinimumDataLogAge);
            AddConfigItem(bw, EGatewayConfigItems.MaximumTripDuration, config.BleMaxTripDuration);
            AddConfigItem(bw, EGatewayConfigItems.IgnoreListExpnAge, (UInt16)config.BleIgnoreListExpirationAge);
            AddConfigItem(bw, EGatewayConfigItems.GPSMode, (byte)config.GpsMode);
            AddConfigItem(bw, EGatewayConfigItems.GPSUpdateInterval, (UInt32)config.GpsUpdateInterval);
            AddConfigItem(bw, EGatewayConfigItems.GPSStopInterval, (UInt32)config.GpsStopInterval);
        }

        /// <summary>
        /// The enable flag comes first, then the eight slot records, whose ids are taken as
        /// SensorWhitelist_1 plus the slot index.
        /// </summary>
        static void OutputSensorsWhitelist(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.SensorWhitelistEnable, config.SensorWhitelistEnable);
            for (int i = 0; i < SensorWhitelistCount; i++)
                AddConfigItemMac(bw, EGatewayConfigItems.SensorWhitelist_1 + i, AddressUtils.HexToLong(config.SensorWhiteListMacAddress[i]));
        }

        /// <summary>
        /// Writes only the disabled flag, the same first record as OutputSensorsWhitelist.
        /// </summary>
        static void OutputSensorsWhitelistClear(BinaryWriter bw)
        {
            AddConfigItem(bw, EGatewayConfigItems.SensorWhitelistEnable, false);
        }

        /// <summary>
        /// The access point name may be up to 63 characters, and the user name and password up to
        /// 31.
        /// </summary>
        static void OutputApn(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.AccessPointName, config.AccessPointName, 63);
            AddConfigItem(bw, EGatewayConfigItems.APNUserName, config.ApnUserName, 31);
            AddConfigItem(bw, EGatewayConfigItems.APNPassword, config.ApnPassword, 31);
        }

        /// <summary>
        /// Writes the enable flag and then eight URL records, with ids taken as
        /// OutgoingURLWhitelist_1 plus the index and each URL cut to 63 characters.
        /// </summary>
        static void OutputOutgoingUrls(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.OutgoingURLWhitelistEnable, config.OutgoingUrlWhiteListEnable);
            for (int i = 0; i < OutgoingUrlWhitelistCount; i++)
                AddConfigItem(bw, EGatewayConfigItems.OutgoingURLWhitelist_1 + i, config.OutgoingUrlWhitelistItem[i], 63);
        }

        static void OutputDnsAddresses(BinaryWriter bw, GatewayConfig config)
        {
            AddConfigItem(bw, EGatewayConfigItems.DNSAddress_1, config.DnsAddress_1, 15);
            AddConfigItem(bw, EGatewayConfigItems.DNSAddress_2, config.DnsAddress_2, 15);
        }

        /// <summary>
        /// The id is cast to UInt32, so it uses the 4-byte overload and its record length is 5.
        /// </summary>
        static void OutputConfigId(BinaryWriter bw, int configId)
        {
            AddConfigItem(bw, EGatewayConfigItems.ConfigurationID, (UInt32)configId);
        }

        /// <summary>
        /// Unlike configuration records, this has no item id. It is only the Reboot token and a
        /// zero length byte.
        /// </summary>
        static void OutputReboot(BinaryWriter bw)
        {
            bw.Write((byte)EGatewayResponseTokens.Reboot);
            bw.Write((byte)0);
        }

        #endregion

        #region Support Methods

        #region AddCommand

        /// <summary>
        /// Writes the command id, a length byte, the ASCII text and a terminating zero. The length
        /// byte counts the text plus the terminator, so an empty or null value gives the command
        /// id, 1 and 0.
        /// </summary>
        static void AddCommand(BinaryWriter bw, EGatewayResponseTokens commandId, string value, int maxLength)
        {
            if (value == null)
                value = String.Empty;

            // Capping at 253 keeps the length byte at 254 or less, so it fits in one byte.
            if (maxLength > 253)
                maxLength = 253;
            if (value.Length > maxLength)
                value = StrUtils.Left(value, maxLength);

            // Encoding.ASCII produces one byte per character and turns non-ASCII characters into
            // '?', so the byte count equals the shortened character count.
            byte[] stringDataBytes = Encoding.ASCII.GetBytes(value);

            bw.Write((byte) commandId);
            bw.Write((byte) (stringDataBytes.Length + 1));
            if (stringDataBytes.Length > 0)
                bw.Write(stringDataBytes);
            bw.Write((byte)0);
        }

        #endregion

        #region AddConfigItem

        /// <summary>
        /// The string form of a configuration record. The length byte counts the item id, the text
        /// and the terminator, so "abc" gives Cfg, 5, id, 'a', 'b', 'c', 0, seven bytes in all. A
        /// null or empty value gives Cfg, 2, id, 0.
        /// </summary>
        static void AddConfigItem(BinaryWriter bw, EGatewayConfigItems itemId, string value, int maxLength)
        {
            if (value == null)
                value = String.Empty;

            // With the 253 cap the largest length byte is 253 + 2 = 255, the most one byte can
            // hold.
            if (maxLength > 253)
                maxLength = 253;
            if (value.Length > maxLength)
                value = StrUtils.Left(value, maxLength);

            byte[] stringDataBytes = Encoding.ASCII.GetBytes(value);

            bw.Write((byte)EGatewayResponseTokens.Cfg);
            bw.Write((byte)(stringDataBytes.Length + 1 + 1));
            bw.Write((byte) itemId);    //  item id
            if (stringDataBytes.Length > 0)
                bw.Write(stringDataBytes);
            bw.Write((byte)0);
        }

        /// <summary>
        /// The length 2 covers the item id and one value byte, which is 1 for true and 0 for false.
        /// </summary>
        static void AddConfigItem(BinaryWriter bw, EGatewayConfigItems itemId, bool value)
        {
            bw.Write((byte)EGatewayResponseTokens.Cfg);
            bw.Write((byte)2);
            bw.Write((byte)itemId);    //  item id
            bw.Write((byte)(value ? 1 : 0));    //  item value
        }

        /// <summary>
        /// The length 5 covers the item id and four value bytes. BinaryWriter writes the value
        /// least significant byte first, so 300 is written as 2C 01 00 00.
        /// </summary>
        static void AddConfigItem(BinaryWriter bw, EGatewayConfigItems itemId, UInt32 value)
        {
            bw.Write((byte)EGatewayResponseTokens.Cfg);
            bw.Write((byte)5);
            bw.Write((byte)itemId);    //  item id
            bw.Write(value);    //  item value
        }

        /// <summary>
        /// The length 3 covers the item id and two value bytes, written least significant byte
        /// first.
        /// </summary>
        static void AddConfigItem(BinaryWriter bw, EGatewayConfigItems itemId, UInt16 value)
        {
            bw.Write((byte)EGatewayResponseTokens.Cfg);
            bw.Write((byte)3);
            bw.Write((byte)itemId);    //  item id
            bw.Write(value);    //  item value
        }

        /// <summary>
        /// The length 2 covers the item id and the single value byte. Enum values passed here are
        /// cast to byte at each call.
        /// </summary>
        static void AddConfigItem(BinaryWriter bw, EGatewayConfigItems itemId, byte value)
        {
            bw.Write((byte)EGatewayResponseTokens.Cfg);
            bw.Write((byte)2);
            bw.Write((byte)itemId);    //  item id
            bw.Write(value);    //  item value
        }

        /// <summary>
        /// The length 7 covers the item id and the 6 address bytes filled in by
        /// BinUtils.SensorAddressToPayloadBytes.
        /// </summary>
        static void AddConfigItemMac(BinaryWriter bw, EGatewayConfigItems itemId, Int64 address)
        {
            byte[] macBytes = new byte[6];
            BinUtils.SensorAddressToPayloadBytes(address, macBytes, 0);

            bw.Write((byte) EGatewayResponseTokens.Cfg);
            bw.Write((byte) 7);
            bw.Write((byte) itemId);    //  item id
            bw.Write(macBytes);    //  item value
        }

        #endregion

        /// <summary>
        /// Reads one item value starting at pos in bytes, and uses len only for the string items.
        /// The 4-byte and 2-byte values are read through BinUtils and then cast to signed types. So
        /// a stored port of 40000 is shown as -25536, which is 40000 minus 65536.
        /// </summary>
        public static string FormatCfgItemValue(EGatewayConfigItems cfgItem, byte[] bytes, int pos, int len)
        {
            String itemValue;

            switch(cfgItem)
            {
                case EGatewayConfigItems.ServerURL_1:
                case EGatewayConfigItems.ServerURL_2:
                case EGatewayConfigItems.ServerURL_3:
                case EGatewayConfigItems.WifiSSID_1:
                case EGatewayConfigItems.WifiPassword_1:
                case EGatewayConfigItems.WifiStaticIP_1:
                case EGatewayConfigItems.WifiIPMask_1:
                case EGatewayConfigItems.WifiGateway_1:
                case EGatewayConfigItems.WifiSSID_2:
                case EGatewayConfigItems.WifiPassword_2:
                case EGatewayConfigItems.WifiStaticIP_2:
                case EGatewayConfigItems.WifiIPMask_2:
                case EGatewayConfigItems.WifiGateway_2:
                case EGatewayConfigItems.AccessPointName:
                case EGatewayConfigItems.APNUserName:
                case EGatewayConfigItems.APNPassword:
                case EGatewayConfigItems.OutgoingURLWhitelist_1:
                case EGatewayConfigItems.OutgoingURLWhitelist_2:
                case EGatewayConfigItems.OutgoingURLWhitelist_3:
                case EGatewayConfigItems.OutgoingURLWhitelist_4:
                case EGatewayConfigItems.OutgoingURLWhitelist_5:
                case EGatewayConfigItems.OutgoingURLWhitelist_6:
                case EGatewayConfigItems.OutgoingURLWhitelist_7:
                case EGatewayConfigItems.OutgoingURLWhitelist_8:
                case EGatewayConfigItems.DNSAddress_1:
                case EGatewayConfigItems.DNSAddress_2:
                    // Copies exactly len bytes from pos, converts them with StrUtils.BytesToString
                    // and wraps the result in single quotes.
                    byte[] strBytes = new byte[len];
                    Array.Copy(bytes, pos, strBytes, 0, len);
                    itemValue = "'" + StrUtils.BytesToString(strBytes) + "'";
                    break;

                case EGatewayConfigItems.DataUploadInterval:
                case EGatewayConfigItems.GPSUpdateInterval:
                case EGatewayConfigItems.GPSStopInterval:
                case EGatewayConfigItems.ConfigurationID:
                    itemValue = ((Int32) BinUtils.PayloadBytesToUInt32(bytes, pos)).ToString();
                    break;

                case EGatewayConfigItems.ServerURL_1Port:
                case EGatewayConfigItems.ServerURL_2Port:
                case EGatewayConfigItems.ServerURL_3Port:
                case EGatewayConfigItems.AlarmToggleRate:
                case EGatewayConfigItems.WifiRedetectRate:
                case EGatewayConfigItems.NetworkReconnectRate:
                case EGatewayConfigItems.MinimumDataLogAge:
                case EGatewayConfigItems.IgnoreListExpnAge:
                    itemValue = ((Int16) BinUtils.PayloadBytesToUInt16(bytes, pos)).ToString();
                    break;

                case EGatewayConfigItems.WifiAuth_1:
                case EGatewayConfigItems.WifiAuth_2:
                case EGatewayConfigItems.MaximumTripDuration:
                case EGatewayConfigItems.GPSMode:
                case EGatewayConfigItems.OperationalMode:
                    // These one-byte items are shown as unsigned numbers from 0 to 255.
                    itemValue = bytes[pos].ToString();
                    break;

                case EGatewayConfigItems.WifiDHCPEnable_1:
                case EGatewayConfigItems.WifiDHCPEnable_2:
                case EGatewayConfigItems.FlagWifiDisconnect:
                case EGatewayConfigItems.FlagDataLoggerService:
                case EGatewayConfigItems.SensorWhitelistEnable:
                case EGatewayConfigItems.OutgoingURLWhitelistEnable:
                case EGatewayConfigItems.ServiceRegularSensorDownloads:
                case EGatewayConfigItems.CollectAdvertisements:
                case EGatewayConfigItems.CellularContinuous:
                case EGatewayConfigItems.EnableLookback:
                    // Any nonzero byte is shown as true, not only 1.
                    itemValue = (bytes[pos] == 0) ? "false" : "true";
                    break;

                case EGatewayConfigItems.WifiMAC:
                case EGatewayConfigItems.BLEMAC:
                case EGatewayConfigItems.SensorWhitelist_1:
                case EGatewayConfigItems.SensorWhitelist_2:
                case EGatewayConfigItems.SensorWhitelist_3:
                case EGatewayConfigItems.SensorWhitelist_4:
                case EGatewayConfigItems.SensorWhitelist_5:
                case EGatewayConfigItems.SensorWhitelist_6:
                case EGatewayConfigItems.SensorWhitelist_7:
                case EGatewayConfigItems.SensorWhitelist_8:
                    // The address is read with BinUtils.PayloadBytesToTagId and shown twice, as
                    // hex text in the Smart syntax and as a decimal number in parentheses.
                    Int64 macAddr = BinUtils.PayloadBytesToTagId(bytes, pos);
                    itemValue = String.Format("'{0}' ({1})",
                        AddressUtils.LongToHex(macAddr, AddressUtils.HexAddressSyntax.Smart), macAddr);
                    break;

                default:
                    // Any item id not listed in a case is shown as "UNK item " followed by the
                    // enum value's text.
                    itemValue = "UNK item " + cfgItem;
                    break;
            }

            return itemValue;
        }

        #endregion
    }
}
