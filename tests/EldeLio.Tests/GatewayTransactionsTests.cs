/*
 * Builds gateway configuration packets with GatewayTransactions and reads them back, record by
 * record, with a local walker. It checks item order, value text, string truncation and the raw
 * byte layout of the sensor config packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EldeLio.Gateways;
using EldeLio.Models.RptObjects;
using Xunit;

namespace EldeLio.Tests
{
    // The gateway configuration packets, read back record by record and shown with FormatCfgItemValue.
    public class GatewayTransactionsTests
    {
        // Splits a transaction into its records; config items are shown as "Item=text".
        static List<string> Read(byte[] bytes)
        {
            var list = new List<string>();
            int pos = 0;
            while (pos < bytes.Length)
            {
                var tag = (EGatewayResponseTokens)bytes[pos];
                // Every record is a tag byte, a one-byte length and that many body bytes. A config
                // body starts with its item byte, and the value passed to FormatCfgItemValue
                // starts after it and spans len − 2 bytes.
                int len = bytes[pos + 1];
                if (tag == EGatewayResponseTokens.Cfg)
                {
                    var item = (EGatewayConfigItems)bytes[pos + 2];
                    list.Add(item + "=" + GatewayTransactions.FormatCfgItemValue(item, bytes, pos + 3, len - 2));
                }
                else
                {
                    list.Add(tag + ":" + Encoding.ASCII.GetString(bytes, pos + 2, len));
                }
                pos += 2 + len;
            }
            // The walk must land exactly on the array end; a record length that overshoots would
            // make this fail or make the reads throw.
            Assert.Equal(bytes.Length, pos);
            return list;
        }

        [Fact]
        public void MegaConfig_ItemsReadBackWithTheirValues()
        {
            // Several properties map to items with other names, e.g. AlarmLightFlashRate →
            // AlarmToggleRate and ServiceDataLoggers → FlagDataLoggerService.
            var cfg = new MegaConfigureGatewayConfig
            {
                OperationalMode = EGatewayOperationalMode.Normal_With_WiFiEnabled,
                CollectAdvertisements = true,
                AlarmLightFlashRate = 500,
                DataUploadInterval = 3600,
                ServiceDataLoggers = false,
                ServiceRegularSensorDownloads = true,
                GpsUpdateInterval = 600,
                GpsStopInterval = 10,
                CellularContinuous = false,
                BleMinimumDataLogAge = 240,
                BleMaxTripDuration = 4
            };

            // Items come in a fixed order and end with ConfigurationID carrying the id argument;
            // the enum mode is shown as its number, 1.
            Assert.Equal(new[]
            {
                "OperationalMode=1", "CollectAdvertisements=true", "AlarmToggleRate=500", "DataUploadInterval=3600",
                "FlagDataLoggerService=false", "ServiceRegularSensorDownloads=true", "GPSUpdateInterval=600", "GPSStopInterval=10",
                "CellularContinuous=false", "MinimumDataLogAge=240", "MaximumTripDuration=4", "ConfigurationID=42"
            }, Read(GatewayTransactions.BuildMegaConfigTransaction(cfg, 42)));
        }

        [Fact]
        public void WhitelistAndWiFi_CarryAddressesAndTexts()
        {
            // A whitelist is the enable flag, eight numbered slots and the configuration id, ten
            // records in all. Slots without an address show '0' (0), as wl[8] does.
            var wl = Read(GatewayTransactions.BuildWhitelistTransaction(new List<long> { 0xBEE000012345, 0xD00000000042 }, 7));
            Assert.Equal("SensorWhitelistEnable=true", wl[0]);
            // Each address is shown as its class letter plus six digits and as its decimal value.
            Assert.Equal($"SensorWhitelist_1='B012345' ({0xBEE000012345})", wl[1]);
            Assert.Equal($"SensorWhitelist_2='D000042' ({0xD00000000042})", wl[2]);
            Assert.Equal("SensorWhitelist_8='0' (0)", wl[8]);
            Assert.Equal("ConfigurationID=7", wl[9]);
            // Clearing sends only the disable flag and the configuration id.
            Assert.Equal(new[] { "SensorWhitelistEnable=false", "ConfigurationID=7" }, Read(GatewayTransactions.BuildWhitelistClearTransaction(7)));

            // The 70-character password is longer than the 63 the packet keeps.
            var gw = new GatewayConfig { WifiSsid_1 = "cold-room", WifiPassword_1 = new string('p', 70), WifiDhcpEnabled_1 = false, WifiStaticIP_1 = "192.168.1.20" };
            var wifi = Read(GatewayTransactions.BuildWiFiOnlyTransaction(gw, 3));
            Assert.Contains("WifiSSID_1='cold-room'", wifi);
            Assert.Contains("WifiPassword_1='" + new string('p', 63) + "'", wifi);   // cut to 63
            Assert.Contains("WifiDHCPEnable_1=false", wifi);
            Assert.Contains("WifiStaticIP_1='192.168.1.20'", wifi);
            Assert.Equal("ConfigurationID=3", wifi.Last());
        }

        [Fact]
        public void CommandsAndSensorConfigPackets()
        {
            // A reboot record has an empty body, while the OTA body is the file name followed by a
            // NUL byte.
            Assert.Equal(new[] { "Reboot:" }, Read(GatewayTransactions.BuildConfigTransaction(new GatewayConfig(), EGatewayConfigType.Reboot, 5)));
            Assert.Equal(new[] { "Ota:fw-2.1.bin\0" }, Read(GatewayTransactions.BuildOtaTransaction("fw-2.1.bin")));
            Assert.Equal(new[] { "EnableLookback=true" }, Read(GatewayTransactions.BuildLookbackTransaction(true)));

            // The MAC text "F001234" is turned back into the address 0xF00000001234.
            var gwId = GatewayTransactions.BuildConfigTransaction(new GatewayConfig { BleMacAddress = "F001234" }, EGatewayConfigType.GatewayId, 0);
            Assert.Equal(new[] { $"BLEMAC='F001234' ({0xF00000001234})" }, Read(gwId));

            // The body is a fixed 1+1+6+1+20 = 29 bytes: the first argument, a count of 1, the
            // address in six bytes least significant first, a 1, then the 3 config bytes at the
            // start of a 20-byte area. That makes 31 bytes with the tag and length.
            var pkt = GatewayTransactions.BuildSensorsCfgTransaction(2, new List<long> { 0xBEE000012345 }, new List<byte[]> { new byte[] { 1, 14, 3 } });
            Assert.Equal(new byte[] { 10, 1 + 1 + 6 + 1 + 20, 2, 1, 0x45, 0x23, 0x01, 0x00, 0xE0, 0xBE, 1, 1, 14, 3 }, pkt.Take(14));
            Assert.Equal(2 + 29, pkt.Length);
        }
    }
}
