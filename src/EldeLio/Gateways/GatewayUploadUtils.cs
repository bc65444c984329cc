/*
 * Frames binary records for upload, posts them to a gateway server over HTTP and decodes the
 * server's binary reply. A caller builds a payload, usually starting with BuildXmitHeader, and
 * hands it to SendCollectedData. That method appends a 4-byte byte-sum checksum, posts to the
 * current gateway URL and parses the reply into a GatewayUploadResponse. On a non-success reply
 * the shared gateway index advances and the same bytes are posted once more. The index is static
 * and only wraps, never resets, so a failover carries over to later uploads. UploadAnyData runs
 * the whole path for a caller-named file.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Globalization;

namespace EldeLio.Gateways
{
    /// <summary>
    /// Decoded form of the server's reply, where Summary collects a readable trace of every item
    /// parsed.
    /// </summary>
    public class GatewayUploadResponse
    {
        /// <summary>
        /// Status stays StatusUnk unless the reply contains an Err item, so a missing, short or
        /// malformed reply never reads as success.
        /// </summary>
        public const int StatusUnk = -1;
        public const int StatusSuccess = 0;
        public const int StatusError = 1;
        //
        public ulong RecordID { get; set; }
        public int Status { get; private set; }
        public uint Crc { get; private set; }
        public uint CalculatedCrc { get; private set; }
        public string Sid { get; private set; }
        public DateTime Utc { get; private set; }
        public string Summary { get; private set; }

        /// <summary>
        /// Item keys in the reply's key-length-value list; keys without a case below are skipped
        /// using their length byte.
        /// </summary>
        public enum GrKeys
        {
            Nop = 0,            // Nothing follows this key
            Err = 1,            // Returned status
            Sid = 2,            // Session ID
            Crc = 3,            // CRC-32
            Utc = 4,            // Server's response timestamp
            Src = 5,            // Uploaded source id

            Ext1 = 250,
            Ext2 = 251,
            Ext3 = 252,
            Ext4 = 253,
            Ext5 = 254,
            Ext6 = 255,
        }

        /// <summary>
        /// A null or empty array is accepted and yields Status -1 with the summary "No response
        /// received".
        /// </summary>
        public GatewayUploadResponse(byte[] resp)
        {
            Clear();

            ParseBinaryServerResponse(resp);
        }

        /// <summary>
        /// RecordID is not reset here, so it keeps its value across a Clear.
        /// </summary>
        public void Clear()
        {
            Status = StatusUnk;
            Crc = 0;
            CalculatedCrc = 0;
            Sid = string.Empty;
            Utc = DateTime.MinValue;
            Summary = string.Empty;
        }

        /// <summary>
        /// Expects the two ASCII bytes "BN" followed by items of one key byte, one length byte and
        /// length value bytes. For example, 'B','N',1,1,0 parses as Err with value 0 and sets
        /// Status to StatusSuccess.
        /// </summary>
        private void ParseBinaryServerResponse(byte[] resp)
        {
            StringBuilder sb = new StringBuilder();

            if (resp != null && resp.Length >= 2)
            {
                if ((resp[0] == 'B') && (resp[1] == 'N'))
                {
                    sb.Append("Prefix=").Append("BN");

                    int pos = 2;
                    int key = 0;

                    while ((pos < resp.Length) && (key >= 0))
                    {
                        key = (int)resp[pos++];
                        // A key byte that is the last byte of the reply has no length byte, so
                        // parsing stops there.
                        if (pos >= resp.Length)
                        {
                            break;
                        }
                        byte len = resp[pos++];

                        switch (key)
                        {
                            case (int)GrKeys.Err:
                                // Err reads a single value byte at pos whatever the length byte
                                // says, and only if that byte exists.
                                if (pos < resp.Length)
                                {
                                    Status = (int)resp[pos];
                                    sb.Append(", err=").Append(Status.ToString(CultureInfo.InvariantCulture));
                                }
                                break;

                            case (int)GrKeys.Sid:
                                // Each Sid byte becomes one char, so only single-byte text
                                // round-trips.
                                if (pos + len <= resp.Length)
                                {
                                    StringBuilder sid = new StringBuilder((int)len);
                                    for (uint x = 0; x < len; x++)
                                    {
                                        sid.Append((char)resp[pos + x]);
                                    }

                                    sb.Append(", sid=").Append(sid);
                                    Sid = sid.ToString();
                                }
                                break;

                            case (int)GrKeys.Utc:
                                // The four value bytes are read as seconds since the epoch and
                                // converted to a UTC DateTime.
                                if (pos + 4 <= resp.Length)
                                {
                                    uint t = Utils.BinUtils.PayloadBytesToUInt32(resp, pos);
                                    Utc = Utils.DateTimeTools.EpochToUTC((int)t);
                                    sb.Append(", utc=").Append(Utc.ToString("f"));
                                }
                                break;

                            // Requires strictly more than eight bytes after pos, so an 8-byte Src
                            // value that ends the reply is not read.
                            case (int)GrKeys.Src:
                                // Actually this could be part of the next TLV,
                                // so look ahead and determine whether we really have a valid item.
                                if (resp.Length > pos + 8)
                                {
                                    RecordID = Utils.BinUtils.PayloadBytesToUInt64(resp, pos);
                                    sb.Append(", srcid=").Append(RecordID);
                                }
                                break;

                            case (int)GrKeys.Crc:
                                if (pos + 4 <= resp.Length)
                                {
                                    Crc = Utils.BinUtils.PayloadBytesToUInt32(resp, pos);
                                    sb.Append(", crc=").Append(Crc);
                                }
                                break;
                        }

                        // Advances by the declared length for every key, known or not, so a wrong
                        // length desynchronizes all the items after it.
                        pos += len;
                    }

                    CalculatedCrc = 0;
                    // Sums every byte, prefix included, except the final six. Six bytes is the
                    // size of one Crc item (key, length and four value bytes) placed last, so Crc
                    // and CalculatedCrc can be compared. Example: a 20-byte reply sums bytes 0 to
                    // 13.
                    for (int i = 0; i < resp.Length - 1 - 1 - 4; i++)
                    {
                        CalculatedCrc += resp[i];
                    }

                    sb.Append(", calc crc=").Append(CalculatedCrc);
                }
                else
                {
                    sb.Append("Invalid prefix - expected 'BN'");
                }
            }
            else
            {
                sb.Append("No response received");
            }

            Summary = sb.ToString();
        }

        /// <summary>
        /// True only when an Err item carried the value 0.
        /// </summary>
        public bool IsSuccess()
        {
            return (Status == StatusSuccess);
        }
    }

    /// <summary>
    /// Holds the gateway base URLs and the index of the one in use, shared by every upload in the
    /// process.
    /// </summary>
    public static class GatewayUploadUtils
    {
        private static readonly List<string> m_gateways;
        private static int m_crrGateway;
        /// <summary>
        /// Counts the bytes after the size byte in a plain header: 6 alignment, 6 address and 4
        /// epoch bytes.
        /// </summary>
        private const int XmitWaspBaseSize = 16;

        static GatewayUploadUtils()
        {
            m_gateways = new List<string>
            {
                "http://primary-gateway.example",
                "http://backup-gateway.example",
            };
            m_crrGateway = 0;
        }

        /// <summary>
        /// Writes the 10-byte preamble, 6 zero alignment bytes, the 6-byte local address, the
        /// 4-byte epoch and the 23-byte stats block, 49 bytes in all. The size byte then holds 16 +
        /// 23 = 39. stats must not be null.
        /// </summary>
        public static void BuildXmitHeader(MemoryStream ms, long localAddress, uint epoch, WaspStats stats, byte recSubtype = 6)
        {
            byte[] b;

            ms.WriteByte((byte)0x01);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);         // source key
            ms.WriteByte(0x02);         // subtype key
            ms.WriteByte(recSubtype);   // -> record sub-type
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);         // source id
            ms.WriteByte((byte)(XmitWaspBaseSize + WaspStats.WaspStatsSize));

            for (int i = 0; i < 6; i++)
            {
                ms.WriteByte(0x00);
            } // alignment

            b = new byte[6];
            Utils.BinUtils.TagIdToPayloadBytes(localAddress, b, 0);
            ms.Write(b, 0, 6);

            // Reuses the 6-byte buffer, but only its first four bytes are written to the stream.
            Utils.BinUtils.UInt32ToPayloadBytes((uint)epoch, b, 0);
            ms.Write(b, 0, 4);

            b = new byte[WaspStats.WaspStatsSize];
            stats.BuildStatsBuffer(b);
            ms.Write(b, 0, WaspStats.WaspStatsSize);
        }

        /// <summary>
        /// Same layout without the stats block: 26 bytes, with the size byte set to 16.
        /// </summary>
        public static void BuildXmitHeader(MemoryStream ms, long localAddress, uint epoch, byte recSubtype = 6)
        {
            ms.WriteByte((byte)0x01);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);         // source key
            ms.WriteByte(0x02);         // subtype key
            ms.WriteByte(recSubtype);   // -> record sub-type
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);
            ms.WriteByte(0x00);         // source id
            ms.WriteByte(XmitWaspBaseSize);

            for (int i = 0; i < 6; i++)
            {
                ms.WriteByte(0x00);
            } // alignment

            byte[] b = new byte[6];
            Utils.BinUtils.TagIdToPayloadBytes(localAddress, b, 0);
            ms.Write(b, 0, 6);

            Utils.BinUtils.UInt32ToPayloadBytes((uint)epoch, b, 0);
            ms.Write(b, 0, 4);
        }

        /// <summary>
        /// Never throws. It starts from a reply built from null (Status -1), so an exception
        /// anywhere, including a null data array, is logged and returns that failure object. A
        /// failed first post triggers exactly one retry on the next gateway.
        /// </summary>
        public static async Task<GatewayUploadResponse> SendCollectedData(byte[] data, long gatewayId, string codeVersion, bool isDownload, string forcedName)
        {
            var gur = new GatewayUploadResponse(null);

            try
            {
                // Calculate checksum
                uint sum = 0;
                // A 32-bit sum of all data bytes that simply wraps on overflow, so its order and
                // length are what the server checks against.
                for (int i = 0; i < data.Length; i++)
                    sum += data[i];

                byte[] temp = new byte[4];
                Utils.BinUtils.UInt32ToPayloadBytes(sum, temp, 0);

                var ms = new MemoryStream();
                ms.Write(data, 0, data.Length);
                ms.Write(temp, 0, temp.Length);

                var bytesToSend = ms.ToArray();

                // The URL is rebuilt on each post, so the retry gets a new random session id and,
                // because the file name embeds the gateway index, a different name unless
                // forcedName is set. The final argument is 10 on both posts.
                Http.HttpUtils.PostResponse resp = await Http.HttpUtils.WebRequestPostAsync(
                    BuildUrl(gatewayId, bytesToSend.Length, isDownload, codeVersion, forcedName), bytesToSend, 10);
                gur = new GatewayUploadResponse(resp?.Response);

                if (!gur.IsSuccess())
                {
                    // Advances the shared index before the retry, so later calls also start on the
                    // new gateway.
                    UseNextGateway();

                    resp = await Http.HttpUtils.WebRequestPostAsync(
                        BuildUrl(gatewayId, bytesToSend.Length, isDownload, codeVersion, forcedName), bytesToSend, 10);
                    gur = new GatewayUploadResponse(resp?.Response);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return gur;
        }

        // Used when data needs to be uploaded, but we don't want to record stat packet first, as in original code
        // Another use : this function could be a standalone and allows custom file-names for server files
        public static async Task<bool> UploadAnyData(byte[] data, string name, long gwAddress, string appVersion)
        {
            MemoryStream ms = new MemoryStream();

            BuildXmitHeader(ms, gwAddress, Utils.DateTimeTools.DateToEpoch(DateTime.UtcNow), (byte)0);
            ms.Write(data, 0, data.Length);

            var resp = await SendCollectedData(ms.ToArray(), gwAddress, appVersion, true, name);
            return (resp?.IsSuccess() ?? false);
        }

        // Private section

        private static string BuildUrl(long tagId, int dataSize, bool isDownload, string version, string forcedName)
        {
            // A non-blank forcedName is inserted into the query string as given; otherwise a name
            // is generated from the device, size and version.
            string rfName = string.IsNullOrWhiteSpace(forcedName) ?
                BuildFName(tagId, dataSize, isDownload, version) : forcedName;
            string sid = BuildRandomSessionId();

            return string.Format("{0}/BinPost.ashx?dest=1&opt=1&fname={1}&sid={2}&crc=4", m_gateways[m_crrGateway], rfName, sid);
        }

        /// <summary>
        /// Example: gateway 0, tag 0xAAA000123456, download, 104 bytes sent, version 1.2 gives
        /// "Mo_g0_AAA000123456_dl_s100_v1.2.dat", because the size drops the 4 checksum bytes.
        /// </summary>
        private static string BuildFName(long tagId, int dataSize, bool isDownload, string version)
        {
            return string.Format("Mo_g{0}_{1}_{2}_s{3}_v{4}.dat", m_crrGateway,
                Utils.AddressUtils.LongToHex(tagId, Utils.AddressUtils.HexAddressSyntax.Plain),
                isDownload ? "dl" : "fb",
                dataSize - 4,   // exclude CRC
                version
                );
        }

        /// <summary>
        /// Builds four random letters from 'A' (0x41) to 'Z', since Next(0x1a) returns 0 to 25.
        /// </summary>
        private static string BuildRandomSessionId()
        {
            StringBuilder sb = new StringBuilder(4);
            Random r = new Random();

            for (int i = 0; i < 4; i++)
            {
                sb.Append((char)(0x41 + r.Next(0x1a)));    // A-Z
            }

            return sb.ToString();
        }

        /// <summary>
        /// Steps to the next URL and wraps to the first after the last, so with two gateways
        /// successive failures alternate between them.
        /// </summary>
        private static void UseNextGateway()
        {
            m_crrGateway++;
            if (m_crrGateway >= m_gateways.Count)
            {
                m_crrGateway = 0;   // circular
            }
        }
    }
}
