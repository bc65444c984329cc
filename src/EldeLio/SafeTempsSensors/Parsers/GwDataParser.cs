/*
 * Decodes a gateway upload buffer into an StsGwData object. ExtractXmitRecordData checks the
 * header, copies it and the payload it announces into separate arrays, and hands both to
 * ParseXmitRecord. That method fills the IDs and gateway time from the first 16 payload bytes. It
 * then calls ParseGwStats when the payload has at least 39 bytes and ParseGwExtData when it has at
 * least 41, so each stage reads only offsets an earlier length check has covered. A failed check
 * yields null rather than a partial object.
 */
using System;
using EldeLio.SafeTempsSensors.Models;
using EldeLio.Utils;

namespace EldeLio.SafeTempsSensors.Parsers
{
    /// <summary>
    /// Parses binary uploaded packets from Advertised StS Gateway Data 
    /// functionality.
    /// </summary>
    public static class GwDataParser
    {
        /// <summary>
        /// Extracts data from the xmit-header record
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static StsGwData ExtractXmitRecordData(byte[] bytes)
        {
            // Ten bytes cover the fixed header fields read below; shorter input, or a record type
            // other than 2, returns null.
            if (bytes == null || bytes.Length < 10)
                return null;
            byte recordType = bytes[4];
            byte recordSubType = bytes[5];

            if (recordType != 2)
                return null;

            StsGwData gwData = null;
            int headerVersion = bytes[0];
            int payloadSizeOffset = 9;
            // Version 2 headers carry a 16-bit payload length at offsets 9–10 and are one byte
            // longer; other versions use the single byte at offset 9.
            int headerLen = (headerVersion == 2) ? 11 : 10;

            if (bytes.Length >= headerLen)
            {
                byte[] gwHeaderBytes = new byte[headerLen];
                int ind = 0;
                Array.Copy(bytes, ind, gwHeaderBytes, 0, headerLen);

                // read payload length
                int len = gwHeaderBytes[payloadSizeOffset];
                if (headerVersion == 2)
                    len = BinUtils.PayloadBytesToUInt16(gwHeaderBytes, payloadSizeOffset);
                ind += headerLen;

                // read payload bytes
                byte[] payloadBytes = new byte[len];
                // The buffer must hold the whole announced payload after the header, e.g. a
                // 10-byte header announcing 20 bytes needs at least 30; otherwise null is
                // returned.
                if (bytes.Length - ind >= len)
                {
                    if (len > 0)
                        Array.Copy(bytes, ind, payloadBytes, 0, len);

                    gwData = ParseXmitRecord(gwHeaderBytes, payloadBytes);
                }
            }

            return gwData;
        }

        /// <summary>
        /// Parses payload bytes of the Advertised XMIT record
        /// </summary>
        /// <param name="headerBytes"></param>
        /// <param name="payloadBytes"></param>
        private static StsGwData ParseXmitRecord(byte[] headerBytes, byte[] payloadBytes)
        {
            StsGwData gwData = null;

            // Payloads under 16 bytes lack the sensor ID, gateway ID and epoch, so null is
            // returned.
            if (payloadBytes.Length >= 16)
            {
                gwData = new StsGwData
                {
                    RecordID = (int)BinUtils.PayloadBytesToUInt24(headerBytes, 1),
                    RecordType = headerBytes[4],
                    RecordSubtype = headerBytes[5],
                    HeaderLength = headerBytes.Length
                };
                if (headerBytes[0] == 2)
                    gwData.PayloadLength = BinUtils.PayloadBytesToUInt16(headerBytes, 9);
                else
                    gwData.PayloadLength = headerBytes[9];

                gwData.SensorID = BinUtils.PayloadBytesToTagId(payloadBytes, 0);
                gwData.GatewayID = BinUtils.PayloadBytesToTagId(payloadBytes, 6);
                // A sensor ID equal to the gateway ID is stored as 0.
                if (gwData.SensorID == gwData.GatewayID)
                    gwData.SensorID = 0;

                // we need to do this because precision is lost from using
                // floating point division both on device and in BE
                gwData.GwEpoch = (payloadBytes[15] * 16777216) +
                        (payloadBytes[14] * 65536) +
                        (payloadBytes[13] * 256) +
                        (payloadBytes[12] * 1);
                // GwEpoch is built little-endian from payload bytes 12–15, e.g.
                // 0x10,0x00,0x00,0x00 gives 16.
                gwData.GwTime = DateTimeTools.EpochToUTC(gwData.GwEpoch);
                if (payloadBytes.Length >= 39)
                {
                    ParseGwStats(payloadBytes, gwData);
                    if (payloadBytes.Length >= 41)
                    {
                        ParseGwExtData(payloadBytes, gwData);
                    }
                }
            }

            return gwData;
        }

        /// <summary>
        /// Parses extended Gateway data, including BLE diagnostics
        /// </summary>
        /// <param name="payloadBytes"></param>
        /// <param name="gwData"></param>
        private static void ParseGwExtData(byte[] payloadBytes, StsGwData gwData)
        {
            StsGwExtendedData extData = new StsGwExtendedData();
            gwData.ExtData = extData;
            // Services sits at bytes 39–40 and ConfigurationId at 41–44; the caller guarantees
            // only 41 bytes, so the ID is read only when 45 are present.
            extData.Services = BinUtils.PayloadBytesToUInt16(payloadBytes, 39);

            if (payloadBytes.Length >= 45)
            {
                extData.ConfigurationId = (int)BinUtils.PayloadBytesToUInt32(payloadBytes, 41);

                if (payloadBytes.Length >= 47)
                {
                    int i = 45;
                    // Bytes from 45 on form type-length-value entries: type at i, length at i+1,
                    // then len value bytes, so each step advances len+2.
                    while (payloadBytes.Length >= i + 2)
                    {
                        int len = payloadBytes[i + 1];
                        if (payloadBytes[i] == 1 && len >= 3 && payloadBytes.Length > (i + 4))
                        {
                            byte[] bleVsnBytes = new byte[3];
                            bleVsnBytes[0] = payloadBytes[i + 2];
                            bleVsnBytes[1] = payloadBytes[i + 3];
                            bleVsnBytes[2] = payloadBytes[i + 4];
                            // A type 1 entry with at least three value bytes gives
                            // BleFirmwareVersion as a big-endian 24-bit number, e.g. 1,2,3 becomes
                            // 66051.
                            extData.BleFirmwareVersion = bleVsnBytes[2] +
                                (bleVsnBytes[1] * 256) +
                                (bleVsnBytes[0] * 256 * 256);
                        }
                        // next
                        i = i + 1 + len + 1;  // header size + len + 1 len itself
                    }
                }
            }
        }


        /// <summary>
        /// Parses Gateway Statisics data if any is passed
        /// </summary>
        /// <param name="payloadBytes"></param>
        /// <param name="gwData"></param>
        private static void ParseGwStats(byte[] payloadBytes, StsGwData gwData)
        {
            StsGwStats stats = new StsGwStats();
            gwData.Stats = stats;
            stats.VsnMajor = payloadBytes[16];
            stats.VsnMinor = payloadBytes[17];
            // Offsets 16–38 are read without checks because ParseXmitRecord calls this only when
            // the payload has at least 39 bytes; VsnBuild is little-endian, e.g. 0x34,0x12 gives
            // 0x1234.
            stats.VsnBuild = (ushort)(payloadBytes[18] + (payloadBytes[19] * 256));

            // Integer division by 1000 drops the remainder, e.g. a raw 123456 gives 123.
            stats.ClockSecs = BinUtils.PayloadBytesToUInt32(payloadBytes, 20) / 1000;
            stats.CycleTime = BinUtils.PayloadBytesToUInt16(payloadBytes, 24);
            stats.TotDiscovered = BinUtils.PayloadBytesToUInt16(payloadBytes, 26);
            stats.MaxDiscovered = payloadBytes[28];
            stats.CreatedRecords = BinUtils.PayloadBytesToUInt16(payloadBytes, 29);
            stats.UplAttempts = BinUtils.PayloadBytesToUInt16(payloadBytes, 31);
            stats.ConnErrors = BinUtils.PayloadBytesToUInt16(payloadBytes, 33);
            stats.SendErrors = BinUtils.PayloadBytesToUInt16(payloadBytes, 35);
            stats.ModemResets = payloadBytes[37];
            // The sbyte cast makes the byte signed, e.g. 0xC8 becomes -56.
            stats.Rssi = (sbyte)payloadBytes[38];
        }
    }
}
