/*
 * Four independent checks of device data. TempProbeCalibration keeps a bounded table of per-probe
 * offsets, and SensorFilterUtils matches a device against filter settings. GatewayStats decodes a
 * binary stats blob into a gateway entry plus one entry per sensor. ImpAccountGridItem records
 * per-column validation results for an import row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EldeLio.AppUtils;
using EldeLio.GarveTo;
using EldeLio.Models.ImportObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.TempProbe;
using Xunit;

namespace EldeLio.Tests
{
    // Probe calibration, sensor filter, gateway connection stats, import row validation.
    public class DeviceDataTests
    {
        [Fact]
        public void ProbeCalibration_KeepsTheLastTenProbesOffsets()
        {
            var cal = new TempProbeCalibration();
            // Probes 1 to 10 get offsets 0.1 to 1.0, filling the table.
            for (long probe = 1; probe <= 10; probe++)
                cal.Add(probe, probe / 10f);
            cal.Add(3, -0.5f);      // recalibrated in place
            cal.Add(11, 1.1f);      // the eleventh drops the oldest

            // The count stays at ten: re-adding probe 3 replaced its offset, and probe 11 pushed
            // out probe 1, the oldest entry.
            Assert.Equal(10, cal.Probes.Count);
            Assert.False(cal.IsCalibrated(1));
            // A probe missing from the table reports an offset of −999.
            Assert.Equal(-999f, cal.GetOffset(1));
            // Probe 3 now holds −0.5 instead of 0.3, so a 4.0 reading corrects to 3.5.
            Assert.Equal(4.0f - 0.5f, 4.0f + cal.GetOffset(3), 3);
            Assert.Equal(1.1f, cal.GetOffset(11), 3);
        }

        [Fact]
        public void SensorFilter_ChecksNameClassTextAndSerialRange()
        {
            // The required text has spaces and a different case from "Dock 3", and the upper
            // serial bound is lower case, so both checks trim and ignore case.
            var f = new SensorFilterSettings { SensorClass = SensorFilterSettings.ESensorClass.HCTemp, RequiredText = " dock ", SerialNumberFrom = "B000100", SerialNumberTo = "b000200" };

            Assert.True(SensorFilterUtils.CheckDeviceFilterPass(f, 0xBEE000000150, "B#12", "x", null, "Dock 3"));
            // The text may appear in any of the three text arguments, but a name without '#' fails
            // on its own.
            Assert.False(SensorFilterUtils.CheckDeviceFilterPass(f, 0xBEE000000150, "B12", "Dock 3", null, null));   // not a sensor name
            Assert.False(SensorFilterUtils.CheckDeviceFilterPass(f, 0xD00000000150, "D#12", "Dock 3", null, null));  // ship class
            Assert.False(SensorFilterUtils.CheckDeviceFilterPass(f, 0xBEE000000150, "B#12", "Shelf", "", null));     // text missing
            Assert.False(SensorFilterUtils.CheckDeviceFilterPass(f, 0xBEE000000250, "B#12", "Dock 3", null, null));  // above the range

            var any = new SensorFilterSettings { SensorClass = SensorFilterSettings.ESensorClass.Any, RequiredText = "*", SerialNumberFrom = "", SerialNumberTo = null };
            // "*" and empty or null serial bounds switch those checks off; the lower-case name
            // "d#7" still counts as a sensor name.
            Assert.True(SensorFilterUtils.CheckDeviceFilterPass(any, 0xD00000000150, "d#7", null, null, null));
        }

        [Fact]
        public void GatewayStats_SumsTheSensorsIntoTheGatewayEntry()
        {
            var ms = new MemoryStream();
            // Layout: a 4-byte stats id read most significant byte first (1,2,3,4 → 16909060), a
            // byte for stat types, and a byte for the sensor count. Two 6-byte sensor ids follow,
            // then a byte for values per entry and one entry per id plus the gateway's.
            ms.Write(new byte[] { 1, 2, 3, 4, 4, 2 });                    // stats id, stat types, 2 sensors
            ms.Write(BitConverter.GetBytes(0xBEE000000150L), 0, 6);
            ms.Write(BitConverter.GetBytes(0xBEE000000151L), 0, 6);
            ms.WriteByte(4);                                               // 4 values per entry, 2 bytes each
            ms.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });               // gateway entry
            ms.Write(new byte[] { 0, 5, 0, 4, 0, 3, 0, 2 });
            ms.Write(new byte[] { 1, 7, 0, 6, 0, 5, 0, 1 });
            var bytes = ms.ToArray();

            // 77 is the gateway id stamped on every entry.
            var stats = GatewayStats.ProcessGatewayStats(new MemoryStream(bytes), 77);

            // Entry 0 is the gateway, with SensorId 0, and the sensors follow in table order.
            Assert.Equal(new long[] { 0, 0xBEE000000150, 0xBEE000000151 }, stats.Select(s => s.SensorId));
            Assert.All(stats, s => Assert.Equal((16909060u, 77L), (s.StatsId, s.GatewayId)));
            Assert.Equal((5, 4, 3, 2), (stats[1].Discovered, stats[1].Attempted, stats[1].Connected, stats[1].Downloaded));
            Assert.Equal((263, 6, 5, 1), (stats[2].Discovered, stats[2].Attempted, stats[2].Connected, stats[2].Downloaded));   // most significant byte first
            // The gateway entry was written as zeros but comes back as the sum of the sensor
            // entries: 5 + 263 = 268, 4 + 6 = 10, 3 + 5 = 8, 2 + 1 = 3.
            Assert.Equal((268, 10, 8, 3), (stats[0].Discovered, stats[0].Attempted, stats[0].Connected, stats[0].Downloaded));

            using (var sw = new StreamWriter(new MemoryStream()))
            {
                // Output returns the number of entries written. When the blob is cut to 20 bytes,
                // the header and ids take 19 and no entry fits, so it returns 0.
                Assert.Equal(3, GatewayStats.OutputGatewayStats(new BinaryReader(new MemoryStream(bytes)), sw, 77));
                Assert.Equal(0, GatewayStats.OutputGatewayStats(new BinaryReader(new MemoryStream(bytes.Take(20).ToArray())), sw, 77));
            }
        }

        [Fact]
        public void ImportRow_RecordsErrorsAndChangedColumns()
        {
            var row = new ImpAccountGridItem { CompanyName = "Acme" };
            // Arguments are the column, the two values being compared and an error message. Equal
            // values record no difference, while "Leeds" vs "leeds" does, so the comparison is
            // case-sensitive. An empty error string adds no error.
            row.SetRowValidation("CompanyName", "Acme", "Acme", null);
            row.SetRowValidation("City", "Leeds", "leeds", "");
            row.SetRowValidation("TimeZone", "XYZ", null, "Unknown time zone");

            var v = row.RowValidation;
            Assert.False(v.IsValid);
            Assert.Equal(2, v.DiffCount);
            Assert.Equal(new[] { "Unknown time zone" }, v.ValidationErrorMessage);
            Assert.Equal(new[] { "CompanyName", "City", "TimeZone" }, v.ColumnInfos.Select(c => c.ColumnName));
            Assert.Equal(new[] { false, true, true }, v.ColumnInfos.Select(c => c.IsDiff));
            // A row with no recorded columns counts as valid.
            Assert.True(new ImpAccountGridItem().RowValidation.IsValid);
        }
    }
}
