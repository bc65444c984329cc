/*
 * Keeps running counters of a gateway's discovery, record, upload and error activity. It packs
 * them, with a version triple and clock values, into the fixed 23-byte block that BuildXmitHeader
 * appends to an upload header. Callers bracket each discovery pass with DiscoveryStart and
 * DiscoveryEnd and call AddDiscovered once per device found in between; the other Add methods only
 * increment a counter. ResetStats zeroes every counter and restarts the elapsed-time base used by
 * BuildStatsBuffer.
 */
using System;

namespace EldeLio.Gateways
{
    public class WaspStats
    {
        /// <summary>
        /// Equals the last offset (22) plus its one byte; BuildXmitHeader writes exactly this many
        /// bytes.
        /// </summary>
        public const int WaspStatsSize = 23;
        /// <summary>
        /// When set, every instance created afterwards takes its version from this string.
        /// </summary>
        public static string VersionStringCache;

        // private const fields for BinPost TLV section
        private const int WASP_STAT_OFS_VERSION = 0;
        /// <summary>
        /// Byte layout of the stats block: version 0-3, clock 4-7, elapsed seconds 8-9, total
        /// discovered 10-11, max per pass 12, records 13-14, uploads 15-16, connection errors
        /// 17-18, send errors 19-20, modem resets 21, RSSI 22.
        /// </summary>
        private const int WASP_STAT_OFS_CLOCK = 4;
        private const int WASP_STAT_OFS_TOT_TIME = 8;
        private const int WASP_STAT_OFS_TOT_DISCOVERED = 10;
        private const int WASP_STAT_OFS_MAX_DISCOVERED = 12;
        private const int WASP_STAT_OFS_TOT_RECORDS = 13;
        private const int WASP_STAT_OFS_TOT_UPLOADS = 15;
        private const int WASP_STAT_OFS_CONN_ERRORS = 17;
        private const int WASP_STAT_OFS_SEND_ERRORS = 19;
        private const int WASP_STAT_OFS_MODEM_RESETS = 21;
        private const int WASP_STAT_OFS_RSSI = 22;

        // private members
        private int m_lastClock;
        /// <summary>
        /// In the default unchecked context the ushort and byte counters wrap to 0 after their
        /// maximum; only the modem reset count stops at 255.
        /// </summary>
        private ushort m_totDiscovered;
        private byte m_lastDiscovered;
        private byte m_maxDiscovered;
        private ushort m_totRecords;
        private ushort m_totUploads;
        private ushort m_connErrors;
        private ushort m_sendErrors;
        private byte m_modemResets;
        private byte m_rssi;

        private byte m_discoveredInThisCycle;

        private byte m_versionMajor;
        private byte m_versionMinor;
        short m_versionBuild;

        public WaspStats()
        {
            ResetStats();

            if (VersionStringCache != null)
            {
                SetVersion(VersionStringCache);
            }
        }

        /// <summary>
        /// "1.2.345" sets major 1, minor 2 and build 345. A token that fails to parse, such as
        /// "300" for a byte, sets that part to 0, while missing tokens leave the earlier values. A
        /// null string throws.
        /// </summary>
        public void SetVersion(string versionString)
        {
            string[] tokens = versionString.Split('.');
            if (tokens.Length > 0)
            {
                byte.TryParse(tokens[0], out m_versionMajor);

                if (tokens.Length > 1)
                {
                    byte.TryParse(tokens[1], out m_versionMinor);

                    if (tokens.Length > 2)
                    {
                        short.TryParse(tokens[2], out m_versionBuild);
                    }
                }
            }
        }

        public string GetVersion()
        {
            return string.Format("{0}.{1}.{2}", m_versionMajor, m_versionMinor, m_versionBuild);
        }

        public void BuildStatsBuffer(byte[] bff)
        {
            if ((bff == null) || (bff.Length < WaspStatsSize))
            {
                return;
            }

            // The build number is stored low byte first in bytes 2 and 3.
            bff[0] = m_versionMajor;
            bff[1] = m_versionMinor;
            bff[2] = (byte)m_versionBuild;
            bff[3] = (byte)(m_versionBuild >> 8);

            int now = Environment.TickCount;
            Utils.BinUtils.UInt32ToPayloadBytes((uint)now, bff, WASP_STAT_OFS_CLOCK);
            // Seconds since the last ResetStats, from Environment.TickCount milliseconds. Example:
            // a reset at 1000 and now 61000 gives 60. Values above 65535 are clamped to 65535 so
            // they fit the 2-byte field.
            uint delta = (uint)(((long)((uint)now) - (long)m_lastClock) / 1000L);
            Utils.BinUtils.UInt16ToPayloadBytes((ushort)((delta > 0xffff) ? 0xffff : delta), bff, WASP_STAT_OFS_TOT_TIME);

            Utils.BinUtils.UInt16ToPayloadBytes(m_totDiscovered, bff, WASP_STAT_OFS_TOT_DISCOVERED);
            bff[WASP_STAT_OFS_MAX_DISCOVERED] = m_maxDiscovered;

            Utils.BinUtils.UInt16ToPayloadBytes(m_totRecords, bff, WASP_STAT_OFS_TOT_RECORDS);
            Utils.BinUtils.UInt16ToPayloadBytes(m_totUploads, bff, WASP_STAT_OFS_TOT_UPLOADS);
            Utils.BinUtils.UInt16ToPayloadBytes(m_connErrors, bff, WASP_STAT_OFS_CONN_ERRORS);
            Utils.BinUtils.UInt16ToPayloadBytes(m_sendErrors, bff, WASP_STAT_OFS_SEND_ERRORS);
            bff[WASP_STAT_OFS_MODEM_RESETS] = m_modemResets;
            bff[WASP_STAT_OFS_RSSI] = m_rssi;
        }

        // General
        public void ResetStats()
        {
            // Sets the base for the elapsed-time field, so resetting also restarts that count from
            // zero.
            m_lastClock = Environment.TickCount;
            m_totDiscovered = 0;
            m_lastDiscovered = 0;
            m_maxDiscovered = 0;
            m_totRecords = 0;
            m_totUploads = 0;
            m_connErrors = 0;
            m_sendErrors = 0;
            m_modemResets = 0;
            m_rssi = 0;
            UpdateRssi();

            m_discoveredInThisCycle = 0;
        }

        public void UpdateRssi()
        {
        }

        // Event handlers
        public void DiscoveryStart()
        {
            // Starts a new per-pass count; the totals are not touched.
            m_discoveredInThisCycle = 0;
        }

        /// <summary>
        /// Keeps the highest per-pass count seen and the count of the pass just ended, then clears
        /// the pass count.
        /// </summary>
        public void DiscoveryEnd()
        {
            if (m_discoveredInThisCycle > m_maxDiscovered)
            {
                m_maxDiscovered = m_discoveredInThisCycle;
            }

            m_lastDiscovered = m_discoveredInThisCycle;
            m_discoveredInThisCycle = 0;
        }

        /// <summary>
        /// Counts toward both the running total and the current pass, so it must be called between
        /// DiscoveryStart and DiscoveryEnd for the maximum to be right.
        /// </summary>
        public void AddDiscovered()
        {
            m_totDiscovered++;
            m_discoveredInThisCycle++;
        }

        public void AddRecord()
        {
            m_totRecords++;
        }

        public void AddTotUploads()
        {
            m_totUploads++;
        }

        public void AddConnErrors()
        {
            m_connErrors++;
        }

        public void AddSendError()
        {
            m_sendErrors++;
        }

        /// <summary>
        /// Saturates at 255 because the field is one byte.
        /// </summary>
        public void AddModemReset()
        {
            if (m_modemResets < 255)
            {
                m_modemResets++;
            }
        }

        // Accessors
        public ushort GetTotDiscovered()
        {
            return m_totDiscovered;
        }

        public byte GetLastDiscovered()
        {
            return m_lastDiscovered;
        }

        public byte GetMaxDiscovered()
        {
            return m_maxDiscovered;
        }

        public ushort GetTotRecords()
        {
            return m_totRecords;
        }

        public ushort GetTotUploads()
        {
            return m_totUploads;
        }

        public ushort GetConnErrors()
        {
            return m_connErrors;
        }

        public ushort GetSendErrors()
        {
            return m_sendErrors;
        }

        public byte GetModemResets()
        {
            return m_modemResets;
        }

        public byte GetWiFiRssi()
        {
            return m_rssi;
        }
    }
}
