/*
 * Builds gateway upload files the way the app does: GatewayUploadUtils.BuildXmitHeader writes the
 * header for a fixed gateway id and epoch, then a test appends its section by hand. The bytes go
 * to StsParser.ParseGatewayUpload and the decoded result is checked. The cases are a stats-only
 * upload, an advertisement section with a tag table and four record kinds, a single-sensor log and
 * broken files. A separate test parses the server's reply. Encode applies the sensors' payload
 * scrambling, so the test payloads can be written in clear form.
 */
using System;
using System.IO;
using System.Linq;
using EldeLio.GarveTo;
using EldeLio.Gateways;
using EldeLio.SafeTempsSensors;
using EldeLio.SafeTempsSensors.Models;
using Xunit;

namespace EldeLio.Tests
{
    // Gateway uploads built as the app builds them (GatewayUploadUtils.BuildXmitHeader, WaspStats)
    // and parsed back by StsParser.ParseGatewayUpload.
    public class GatewayUploadTests
    {
        const long GwId = 0xAAA000001234;
        const long SensorId = 0xBEE000012345;
        const long RepeaterId = 0xCCC000000777;
        /// <summary>
        /// 1700000000 s after 1970 is EpochUtc, so every decoded time is checked as an offset from
        /// it.
        /// </summary>
        const uint Epoch = 1700000000;
        static readonly DateTime EpochUtc = new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc);

        /// <summary>
        /// The subtype byte picks the section the parser reads after the header (2 stats only, 6
        /// advertisements, 1 logger, 5 in the broken files). With stats, a WaspStats block goes
        /// into the header.
        /// </summary>
        static byte[] Upload(Action<MemoryStream> more, byte subtype, WaspStats stats = null)
        {
            var ms = new MemoryStream();
            if (stats != null)
                GatewayUploadUtils.BuildXmitHeader(ms, GwId, Epoch, stats, subtype);
            else
                GatewayUploadUtils.BuildXmitHeader(ms, GwId, Epoch, subtype);
            more?.Invoke(ms);
            return ms.ToArray();
        }

        static void Write(MemoryStream ms, params byte[] b) => ms.Write(b, 0, b.Length);

        // Encodes an advertised payload as the sensors do (the inverse of CryptUtils.DecryptAdvDataPayload):
        // data from byte 2, byte 8 is the key and stays clear, bit 7 of byte 1 picks the partner scheme.
        static byte[] Encode(byte[] plain)
        {
            var enc = (byte[])plain.Clone();
            byte key = plain[8];
            bool partner = plain[1] > 127;
            for (int i = 0; i < plain.Length - 2; i++)
            {
                if (2 + i == 8) continue;
                byte v = plain[2 + i];
                enc[2 + i] = partner ? (byte)(v - i + ((i + 7) ^ key)) : (byte)((byte)(v + 5 * (17 + i)) ^ key);
            }
            return enc;
        }

        /// <summary>
        /// Record layout: the sender's index in the tag table, a 4-byte epoch least significant
        /// first, two name characters and the payload, which makes 7 bytes plus the payload.
        /// </summary>
        static void WriteRecord(MemoryStream ms, byte index, uint epoch, string name, byte[] payload)
        {
            ms.WriteByte(index);
            Write(ms, BitConverter.GetBytes(epoch));
            ms.WriteByte((byte)name[0]);
            ms.WriteByte((byte)name[1]);
            Write(ms, payload);
        }

        /// <summary>
        /// Tag table entry: the low six bytes of the id, least significant first, then its index.
        /// </summary>
        static void WriteTag(MemoryStream ms, long tagId, byte index)
        {
            Write(ms, BitConverter.GetBytes(tagId).Take(6).ToArray());
            ms.WriteByte(index);
        }

        [Fact]
        public void XmitHeaderWithStats_GivesGatewayAndStats()
        {
            var stats = new WaspStats();
            stats.SetVersion("2.5.300");
            for (int i = 0; i < 3; i++) stats.AddDiscovered();
            stats.AddRecord(); stats.AddRecord();
            stats.AddTotUploads();
            stats.AddConnErrors();
            stats.AddSendError(); stats.AddSendError();

            // One upload records three discoveries, two records, one upload attempt, one
            // connection error and two send errors.
            var res = StsParser.ParseGatewayUpload(Upload(null, 2, stats), 7, DateTime.UtcNow);

            Assert.Equal(StsUpload.EParsingStatus.Success, res.ParsingStatus);
            var gw = res.GatewayData;
            Assert.Equal(GwId, gw.GatewayID);
            Assert.Equal(0, gw.SensorID);
            // SensorID 0 marks gateway-level data, and the payload length is 16 plus the stats
            // block.
            Assert.Equal(16 + WaspStats.WaspStatsSize, gw.PayloadLength);
            Assert.Equal(EpochUtc, gw.GwTime);
            Assert.Equal("2.5.300", $"{gw.Stats.VsnMajor}.{gw.Stats.VsnMinor}.{gw.Stats.VsnBuild}");
            Assert.Equal(3, gw.Stats.TotDiscovered);
            Assert.Equal(2, gw.Stats.CreatedRecords);
            Assert.Equal(1, gw.Stats.UplAttempts);
            Assert.Equal(1, gw.Stats.ConnErrors);
            Assert.Equal(2, gw.Stats.SendErrors);
            Assert.Null(gw.ExtData);
        }

        [Fact]
        public void AdvertisedData_DecodesTemperatureConfigRepeaterAndGps()
        {
            // Records are stamped 300 s before the gateway time.
            const uint recEpoch = Epoch - 300;
            var recTime = EpochUtc.AddSeconds(-300);

            // v2 temperature, plain scheme: 4.5 °C, battery 87, seq 261, interval 6 (x10 s), humidity 55
            var temp = Encode(new byte[] { 0, 6, 0x05, 4, 87, 5, 1, 0, 0x3C, 0, 0, 6, 0, 0, 55, 0 });
            // sensor configuration, partner scheme: -18.3 °C, features 9, visibility 3, check 6, write 10, delta 15, v2.7
            var cfg = Encode(new byte[] { 0, 0x83, 0x13, 0xEE, 9, 6, 1, 0, 3, 6, 10, 15, 2, 7, 0, 0 });
            // repeater status: 3.0 °C, last seen 12 min ago, magnet -3, paired to AA BB CC
            var rpt = Encode(new byte[] { 0, 2, 0x00, 3, 90, 7, 0, 0, 12, 0, 0xFD, 0, 0xAA, 0xBB, 0xCC, 0 });
            // low-res GPS fix, not encoded
            var gps = new byte[16];
            Array.Copy(BitConverter.GetBytes(45.5f), 0, gps, 0, 4);
            Array.Copy(BitConverter.GetBytes(-73.25f), 0, gps, 4, 4);
            Array.Copy(BitConverter.GetBytes((ushort)1234), 0, gps, 8, 2);
            Array.Copy(BitConverter.GetBytes((ushort)270), 0, gps, 10, 2);
            gps[14] = 12; gps[15] = 7;

            var bytes = Upload(ms =>
            {
                // Section header: the tag count (3), the record count (4) and the record size, 7
                // fixed bytes plus a 16-byte payload.
                ms.WriteByte(3);
                Write(ms, BitConverter.GetBytes(4u));
                ms.WriteByte(7 + 16);
                WriteTag(ms, SensorId, 0);
                WriteTag(ms, RepeaterId, 1);
                WriteTag(ms, BNTagDefines.GpsSensorId_new, 2);
                WriteRecord(ms, 0, recEpoch, "B1", temp);
                WriteRecord(ms, 0, recEpoch, "B1", cfg);
                WriteRecord(ms, 1, recEpoch, "R2", rpt);
                WriteRecord(ms, 2, recEpoch, "G1", gps);
            }, 6);

            var res = StsParser.ParseGatewayUpload(bytes, 8, DateTime.UtcNow);

            Assert.Equal(StsUpload.EParsingStatus.Success, res.ParsingStatus);
            Assert.Null(res.ParsingErrors);
            // Discovered sensors are listed in tag-table order.
            Assert.Equal(new[] { SensorId, RepeaterId, BNTagDefines.GpsSensorId_new }, res.DiscoveredSensors);

            Assert.Equal(3, res.TemperatureRecords.Count);
            var t = res.TemperatureRecords[0];
            // The record id 261 is bytes 5, 1 read least significant first (1 × 256 + 5), and the
            // two-character name "B1" is shown as "B#1".
            Assert.Equal(("B#1", 261u, SensorId, 3, (byte)87, (byte)55), (t.Name, t.RecID, t.SensorID, t.TemperatureReason, t.Battery, t.Humidity));
            Assert.Equal(4.5f, t.Temperature, 3);
            // The reading is dated one 60 s interval (6 × 10 s) before its record time.
            Assert.Equal(recTime.AddSeconds(-60), t.Timestamp);

            var c = res.SensorConfigRecords.Single();
            Assert.Equal(-18.3f, c.Temperature, 3);
            Assert.Equal(recTime, c.Timestamp);
            // Visibility 3 → 30 s, check 6 → 60 s and write 10 → 600 s, so the first two are in 10
            // s steps and the write interval in minutes; delta 15 becomes 1.5 °C.
            Assert.Equal((9u, (ushort)30, (ushort)60, (ushort)600, (byte)2, (byte)7),
                (c.EnabledFeatures, c.AdvVisibilityTimeoutSecs, c.TempCheckItvSecs, c.TempPeriodicWriteItvSecs, c.VersionMajor, c.VersionMinor));
            Assert.Equal(1.5f, c.TempWriteOnDelta, 3);
            // The configuration record also yields a temperature record, with reason 4.
            Assert.Equal(4, res.TemperatureRecords[1].TemperatureReason);

            var r = res.RepeaterRecords.Single();
            // Magnet byte 0xFD reads as a signed −3, and the three pairing bytes AA BB CC become
            // "AABBCC" and set IsPaired.
            Assert.Equal((RepeaterId, 3.0f, 12, (short)-3, "AABBCC", true), (r.SensorID, r.Temperature, r.LastSeenMinutesAgo, r.Magnet, r.PairedTo, r.IsPaired));

            var g = res.GpsRecords.Single();
            Assert.False(g.IsHighRes);
            // The GPS record keeps its record time. Speed 1234 is read as 12.34 and dilution 12 as
            // 1.2, both in hundredths and tenths.
            Assert.Equal(recTime, g.TimeStamp);
            Assert.Equal(45.5, g.Latitude, 4);
            Assert.Equal(-73.25, g.Longitude, 4);
            Assert.Equal(12.34f, g.Speed, 3);
            Assert.Equal((short)270, g.Heading);
            Assert.Equal(1.2f, g.Dilution, 3);
            Assert.Equal(7, g.NumOfSats);
        }

        [Fact]
        public void SingleSensorLog_TimesAndNumbersSamplesBackFromTheLast()
        {
            var bytes = Upload(ms =>
            {
                // logger header: syntax 1, last record id 500, file 4 / msg 1, last sample 120 s before gateway time, 9 payload bytes
                Write(ms, 1, 0xF4, 0x01, 0, 4, 1, 120, 0, 0, 9);
                // payload: samples at offset 3, interval 600 s; 20.0 (interval), -2.3 (interval), 5.5 (delta)
                Write(ms, 3, 0x58, 0x02, 0x00, 20, 0x13, 0xFE, 0x25, 5);
            }, 1);
            // The logger's tag id sits at bytes 10–15 of the upload and overwrites the gateway id
            // written there.
            Array.Copy(BitConverter.GetBytes(SensorId), 0, bytes, 10, 6);   // the logger's tag id, as HbDownloadAgent writes it

            var res = StsParser.ParseGatewayUpload(bytes, 9, DateTime.UtcNow);

            Assert.Equal(StsUpload.EParsingStatus.Success, res.ParsingStatus);
            var recs = res.TemperatureRecords;
            Assert.Equal(new[] { 20.0f, -2.3f, 5.5f }, recs.Select(x => (float)Math.Round(x.Temperature, 1)));
            // Samples marked by interval get reason 2 and the delta sample reason 1.
            Assert.Equal(new[] { 2, 2, 1 }, recs.Select(x => x.TemperatureReason));
            // Record ids count back from the last id 500, one per sample.
            Assert.Equal(new uint[] { 498, 499, 500 }, recs.Select(x => x.RecID));
            Assert.All(recs, x => Assert.Equal(SensorId, x.SensorID));
            var last = EpochUtc.AddSeconds(-120);
            // The last sample is 120 s before the gateway time, and each earlier one steps back
            // the 600 s interval.
            Assert.Equal(new DateTime?[] { last.AddSeconds(-1200), last.AddSeconds(-600), last }, recs.Select(x => x.Timestamp));
        }

        [Fact]
        public void BrokenUploads_AreReported()
        {
            // too short for the xmit header
            Assert.Equal(StsUpload.EParsingStatus.BadFile, StsParser.ParseGatewayUpload(new byte[8], 1, DateTime.UtcNow).ParsingStatus);

            // a record that names a sensor index missing from the table
            var unknown = StsParser.ParseGatewayUpload(Upload(ms =>
            {
                ms.WriteByte(1); Write(ms, BitConverter.GetBytes(1u)); ms.WriteByte(9);
                WriteTag(ms, SensorId, 0);
                // Index 5 is missing from the one-entry tag table, so the whole upload fails with
                // a single BadSensorTable error.
                WriteRecord(ms, 5, Epoch, "B1", new byte[] { 0, 1 });
            }, 5), 2, DateTime.UtcNow);
            Assert.Equal(StsUpload.EParsingStatus.BadFile, unknown.ParsingStatus);
            Assert.Equal(StsParsingError.EErrorType.BadSensorTable, unknown.ParsingErrors.Single().ErrorType);

            // fewer records than announced
            var cut = StsParser.ParseGatewayUpload(Upload(ms =>
            {
                // Two records are announced but only one is written, so the status is
                // TruncatedFile and the complete first record is still kept.
                ms.WriteByte(1); Write(ms, BitConverter.GetBytes(2u)); ms.WriteByte(7 + 12);
                WriteTag(ms, SensorId, 0);
                WriteRecord(ms, 0, Epoch, "B1", Encode(new byte[] { 0, 1, 0, 5, 50, 1, 0, 0, 7, 0, 0, 6 }));
            }, 5), 3, DateTime.UtcNow);
            Assert.Equal(StsUpload.EParsingStatus.TruncatedFile, cut.ParsingStatus);
            Assert.Single(cut.TemperatureRecords);
        }

        [Fact]
        public void ServerReply_GivesStatusTimeAndRecordId()
        {
            var reply = new MemoryStream();
            // A reply is the "BN" marker followed by type, length, value fields (1 error, 4 epoch,
            // 5 record id), ended by a zero type and length.
            Write(reply, (byte)'B', (byte)'N');
            Write(reply, 1, 1, 0);                                  // Err: 0 (ok)
            Write(reply, 4, 4); Write(reply, BitConverter.GetBytes(Epoch));
            Write(reply, 5, 8); Write(reply, BitConverter.GetBytes(123456789UL));
            Write(reply, 0, 0);

            var gur = new GatewayUploadResponse(reply.ToArray());

            Assert.True(gur.IsSuccess());
            Assert.Equal(EpochUtc, gur.Utc);
            Assert.Equal(123456789UL, gur.RecordID);
            // A null reply is never a success.
            Assert.False(new GatewayUploadResponse(null).IsSuccess());
        }
    }
}
