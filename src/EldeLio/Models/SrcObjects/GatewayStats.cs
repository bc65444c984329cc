/*
 * Parses a gateway's binary connection-statistics block into one gateway-wide entry plus one entry
 * per listed sensor, each with discovered, attempted, connected and downloaded counts. The block
 * holds a big-endian 32-bit stats id, a skipped byte, a sensor count N, N six-byte sensor ids and
 * a values-per-entry count. It then holds that many 16-bit values for the gateway entry, followed
 * by those of each sensor in list order. Both public methods run this parse and add every sensor
 * with a positive id into the gateway entry; OutputGatewayStats writes the result as CSV rows,
 * while ProcessGatewayStats returns the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EldeLio.Utils;

namespace EldeLio.Models.SrcObjects
{
    public static class GatewayStats
    {
        /// <summary>
        /// Simple class to hold one gateway stat data
        /// </summary>
        public class GatewayStat
        {
            public uint StatsId { get; set; }
            public DateTime StatsDate { get; set; }
            public long GatewayId { get; set; }
            public long SensorId { get; set; }
            public int Discovered { get; set; }
            public int Attempted { get; set; }
            public int Connected { get; set; }
            public int Downloaded { get; set; }

            /// <summary>
            /// Starts with sensor id 0 and all counts zero; the gateway-wide entry keeps sensor id
            /// 0.
            /// </summary>
            public GatewayStat(uint statsId, DateTime dt, long gatewayId)
            {
                this.StatsId = statsId;
                this.StatsDate = dt;
                this.GatewayId = gatewayId;
                this.SensorId = 0;
                this.Discovered = 0;
                this.Attempted = 0;
                this.Connected = 0;
                this.Downloaded = 0;
            }
        }

        /// <summary>
        /// Combines four bytes most significant first: 0x00 0x01 0x02 0x03 gives 65536 + 512 + 3 =
        /// 66051. A first byte of 128 or more makes the int sum wrap negative in the default
        /// unchecked context, and the cast to uint restores the full value, e.g. 0x80 0 0 0 gives
        /// 2147483648.
        /// </summary>
        private static uint ReadBigEndianUInt32(BinaryReader br)
        {
            byte reader1 = br.ReadByte();
            byte reader2 = br.ReadByte();
            byte reader3 = br.ReadByte();
            byte reader4 = br.ReadByte();
            return (uint)(reader1 * 256 * 256 * 256 + reader2 * 256 * 256 + reader3 * 256 + reader4);
        }

        /// <summary>
        /// Same decoding from a MemoryStream; ReadByte returns -1 at the end of the stream and the
        /// byte cast turns that into 255, so reading past the end yields values instead of
        /// throwing.
        /// </summary>
        private static uint ReadBigEndianUInt32(MemoryStream br)
        {
            byte reader1 = (byte)br.ReadByte();
            byte reader2 = (byte)br.ReadByte();
            byte reader3 = (byte)br.ReadByte();
            byte reader4 = (byte)br.ReadByte();
            return (uint)(reader1 * 256 * 256 * 256 + reader2 * 256 * 256 + reader3 * 256 + reader4);
        }

        /// <summary>
        /// Two bytes, high byte first: 0x01 0x2C gives 256 + 44 = 300.
        /// </summary>
        private static ushort ReadBigEndianUInt16(BinaryReader br)
        {
            byte reader1 = br.ReadByte();
            byte reader2 = br.ReadByte();
            return (ushort)(reader1 * 256 + reader2);
        }

        /// <summary>
        /// Same as above from a MemoryStream, with 255 in place of each byte read past the end.
        /// </summary>
        private static ushort ReadBigEndianUInt16(MemoryStream br)
        {
            byte reader1 = (byte)br.ReadByte();
            byte reader2 = (byte)br.ReadByte();
            return (ushort)(reader1 * 256 + reader2);
        }


        /// <summary>
        /// Converts array of bytes to a collection of stats (including one meta - the 0-sensor stat)
        /// </summary>
        /// <param name="br">BinaryReader to read binary record from</param>
        /// <param name="sw">StreamWriter to write csv records to</param>
        /// <param name="gatewayId">Parent gateway identification</param>
        /// <returns>Count of csv records written</returns>
        public static int OutputGatewayStats(BinaryReader br, StreamWriter sw, long gatewayId)
        {
            // Counts only rows actually written, so after an exception it reports the rows emitted
            // before it.
            int cnt = 0;
            try
            {
                List<GatewayStat> stats = new List<GatewayStat>(6);

                // the stats date, and rec ids will be same for all entries
                DateTime dt = DateTime.UtcNow;

                // add the meta reading for the entire gateway...
                uint statsId = ReadBigEndianUInt32(br);
                // Read only to move past it; the number of values per entry comes from a later
                // byte.
                br.ReadByte();  // count of stat types
                // Number of six-byte sensor ids that follow; the gateway entry is added
                // separately, so 3 ids give a list of 4 entries.
                byte count = br.ReadByte(); // count of sensors including 0-meta entry

                GatewayStat stat1 = new GatewayStat(statsId, dt, gatewayId);
                stats.Add(stat1);

                for (int idx = 0; idx < count; idx++)
                {
                    // Ids keep their payload order, which the value loop relies on to match each
                    // block of values to its sensor.
                    long sensorid = BinUtils.PayloadBytesToTagId(br.ReadBytes(6), 0);
                    stat1 = new GatewayStat(statsId, dt, gatewayId);
                    stat1.SensorId = sensorid;
                    stats.Add(stat1);
                }

                // Values per entry; indexes 0 to 3 fill the four counters and further values are
                // read and dropped, which keeps the stream aligned on the next entry.
                byte statcnt = br.ReadByte();

                // loop for each append values for each sensor ...
                for (int sensorIdx = 0; sensorIdx < count + 1; sensorIdx++)
                {
                    // Entry 0 is the gateway entry, so its values come first; with 2 sensors and 4
                    // values each this loop reads 3 × 4 × 2 = 24 bytes, 43 bytes for the whole
                    // block.
                    stat1 = stats[sensorIdx];
                    for (int statIdx = 0; statIdx < statcnt; statIdx++)
                    {
                        ushort statValue = ReadBigEndianUInt16(br);
                        switch (statIdx)
                        {
                            case 0:
                                stat1.Discovered = statValue;
                                break;
                            case 1:
                                stat1.Attempted = statValue;
                                break;
                            case 2:
                                stat1.Connected = statValue;
                                break;
                            case 3:
                                stat1.Downloaded = statValue;
                                break;
                        }

                    }
                }

                // aggregate to the meta reading...
                for (int sensorIdx = 1; sensorIdx < count + 1; sensorIdx++)
                {
                    stat1 = stats[sensorIdx];
                    // Only positive ids are added in, on top of the gateway entry's own payload
                    // values: a gateway Discovered of 2 with sensors at 3 and 4 ends at 9.
                    if (stat1.SensorId > 0)
                    {
                        stats[0].Discovered += stat1.Discovered;
                        stats[0].Attempted += stat1.Attempted;
                        stats[0].Connected += stat1.Connected;
                        stats[0].Downloaded += stat1.Downloaded;
                    }
                }

                // final part...output records to CSV...
                for (int sensorIdx = 0; sensorIdx < count + 1; sensorIdx++)
                {
                    stat1 = stats[sensorIdx];
                    // The gateway row is always written and a sensor row only for a positive id,
                    // the same sensors that were aggregated.
                    if (sensorIdx == 0 || stat1.SensorId > 0)
                    {
                        string desc;
                        // Values are separated by semicolons, so the description adds no commas to
                        // the CSV line.
                        desc = string.Format("disc={0}; att={1}; cnn={2}; dl={3}",
                            stat1.Discovered, stat1.Attempted, stat1.Connected, stat1.Downloaded);

                        // Twelve comma-separated fields, constant apart from the sensor id (0 on
                        // the gateway row) and the description.
                        sw.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                            0, 0,
                            0, 0,
                            "ConnStat", 0, stat1.SensorId, desc,
                            1, 0, 0, 0);

                        cnt++;
                    }
                }
            }
            catch (Exception)
            {
                // conversion failed...
            }

            // Any exception, such as running out of input, is swallowed; rows already written stay
            // in the writer and are counted.
            return cnt;
        }

        /// <summary>
        /// Same parse over a MemoryStream, returning count + 1 entries with the gateway totals at
        /// index 0, or null after an exception. Since reads past the end do not throw, a truncated
        /// block can still return a full list.
        /// </summary>
        public static List<GatewayStat> ProcessGatewayStats(MemoryStream br, long gatewayId)
        {
            List<GatewayStat> stats = new List<GatewayStat>(6);

            try
            {
                // the stats date, and rec ids will be same for all entries
                DateTime dt = DateTime.UtcNow;

                // add the meta reading for the entire gateway...
                uint statsId = ReadBigEndianUInt32(br);
                br.ReadByte();  // count of stat types
                byte count = (byte)br.ReadByte(); // count of sensors including 0-meta entry

                GatewayStat stat1 = new GatewayStat(statsId, dt, gatewayId);
                stats.Add(stat1);

                for (int idx = 0; idx < count; idx++)
                {
                    byte[] payloadBytes = new byte[6];
                    // Read may fill fewer than six bytes near the end of the stream; unfilled
                    // bytes stay zero.
                    br.Read(payloadBytes, 0, 6);
                    long sensorid = BinUtils.PayloadBytesToTagId(payloadBytes, 0);
                    stat1 = new GatewayStat(statsId, dt, gatewayId);
                    stat1.SensorId = sensorid;
                    stats.Add(stat1);
                }

                byte statcnt = (byte)br.ReadByte();

                // loop for each append values for each sensor ...
                for (int sensorIdx = 0; sensorIdx < count + 1; sensorIdx++)
                {
                    stat1 = stats[sensorIdx];
                    for (int statIdx = 0; statIdx < statcnt; statIdx++)
                    {
                        ushort statValue = ReadBigEndianUInt16(br);
                        switch (statIdx)
                        {
                            case 0:
                                stat1.Discovered = statValue;
                                break;
                            case 1:
                                stat1.Attempted = statValue;
                                break;
                            case 2:
                                stat1.Connected = statValue;
                                break;
                            case 3:
                                stat1.Downloaded = statValue;
                                break;
                        }

                    }
                }

                // aggregate to the meta reading...
                for (int sensorIdx = 1; sensorIdx < count + 1; sensorIdx++)
                {
                    stat1 = stats[sensorIdx];
                    if (stat1.SensorId > 0)
                    {
                        stats[0].Discovered += stat1.Discovered;
                        stats[0].Attempted += stat1.Attempted;
                        stats[0].Connected += stat1.Connected;
                        stats[0].Downloaded += stat1.Downloaded;
                    }
                }

                return stats;
            }
            catch (Exception)
            {
                // conversion failed...
            }

            return null;
        }

    }
}
