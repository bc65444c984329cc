using System;

namespace EldeLio.Utils
{
    /// <summary>
    /// Byte packing of device and gateway payloads. Payload values are little-endian (least
    /// significant byte first), as BuildXmitHeader and WaspStats.BuildStatsBuffer write them and
    /// GwDataParser reads them. Tag ids are 6 bytes; the "Rev"/"NatOrder" readers take the tag id
    /// most significant byte first, as it stands in the advertised data and in the written address.
    /// </summary>
    public static class BinUtils
    {
        private const int TagIdLen = 6;

        // Readers

        public static ushort PayloadBytesToUInt16(byte[] bytes, int ofs)
        {
            return (ushort)(bytes[ofs] | (bytes[ofs + 1] << 8));
        }

        public static uint PayloadBytesToUInt24(byte[] bytes, int ofs)
        {
            return (uint)(bytes[ofs] | (bytes[ofs + 1] << 8) | (bytes[ofs + 2] << 16));
        }

        public static uint PayloadBytesToUInt32(byte[] bytes, int ofs = 0)
        {
            return (uint)bytes[ofs] | ((uint)bytes[ofs + 1] << 8) | ((uint)bytes[ofs + 2] << 16) | ((uint)bytes[ofs + 3] << 24);
        }

        public static ulong PayloadBytesToUInt64(byte[] bytes, int ofs)
        {
            ulong lo = PayloadBytesToUInt32(bytes, ofs);
            ulong hi = PayloadBytesToUInt32(bytes, ofs + 4);
            return lo | (hi << 32);
        }

        public static float PayloadBytesToFloat(byte[] bytes, int ofs)
        {
            return BitConverter.Int32BitsToSingle((int)PayloadBytesToUInt32(bytes, ofs));
        }

        public static double PayloadBytesToDouble(byte[] bytes, int ofs)
        {
            return BitConverter.Int64BitsToDouble((long)PayloadBytesToUInt64(bytes, ofs));
        }

        /// <summary>
        /// The 2-byte temperature of the sensors, as in the logger samples (StsParserSingleSensor):
        /// the second byte is the signed whole degrees Celsius, the low nibble of the first byte the
        /// tenths and its bit 4 their sign. For example 0x13, 0xFE gives -2.3 and 0x05, 0x14 gives 20.5.
        /// The top bits of the first byte carry no temperature. The format is the same for every
        /// sensor id.
        /// </summary>
        public static float PayloadBytesTo2ByteTemperature(byte[] bytes, int ofs, long sensorId)
        {
            byte b1 = bytes[ofs];
            sbyte whole = (sbyte)bytes[ofs + 1];
            float sign = ((b1 & 0x10) != 0) ? -1f : 1f;
            return whole + ((b1 & 0x0F) / 10.0f) * sign;
        }

        /// <summary>
        /// The 4-byte epoch (seconds since 1970, UTC) at ofs. The raw value is also given back as
        /// the record id.
        /// </summary>
        public static DateTime PayloadEpochToDateTime(byte[] bytes, int ofs, out uint recordId)
        {
            recordId = PayloadBytesToUInt32(bytes, ofs);
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(recordId);
        }

        /// <summary>
        /// Tag id in payload order (least significant byte first).
        /// </summary>
        public static long PayloadBytesToTagId(byte[] bytes, int ofs = 0)
        {
            long id = 0;
            for (int i = TagIdLen - 1; i >= 0; i--)
            {
                id = (id << 8) | bytes[ofs + i];
            }
            return id;
        }

        /// <summary>
        /// Tag id in reversed payload order (most significant byte first), as the sensors advertise it.
        /// </summary>
        public static long PayloadBytesRevToTagId(byte[] bytes, int ofs)
        {
            return BytesToTagIdNatOrder(bytes, ofs);
        }

        /// <summary>
        /// Tag id in the order it is written, most significant byte first: AF 01 5F 00 00 01 gives
        /// AF.01.5F-00.00.01.
        /// </summary>
        public static long BytesToTagIdNatOrder(byte[] bytes, int ofs)
        {
            long id = 0;
            for (int i = 0; i < TagIdLen; i++)
            {
                id = (id << 8) | bytes[ofs + i];
            }
            return id;
        }

        /// <summary>
        /// Tag id reversed from payload order (most significant byte first), as a sensor answers the
        /// tag id command.
        /// </summary>
        public static ulong BytesToTagIdRevOrder(byte[] bytes, int ofs)
        {
            return (ulong)BytesToTagIdNatOrder(bytes, ofs);
        }

        // Writers

        public static void UInt16ToPayloadBytes(ushort value, byte[] bytes, int ofs)
        {
            bytes[ofs] = (byte)value;
            bytes[ofs + 1] = (byte)(value >> 8);
        }

        public static void UInt32ToPayloadBytes(this uint value, byte[] bytes, int ofs)
        {
            bytes[ofs] = (byte)value;
            bytes[ofs + 1] = (byte)(value >> 8);
            bytes[ofs + 2] = (byte)(value >> 16);
            bytes[ofs + 3] = (byte)(value >> 24);
        }

        public static void FloatToPayloadBytes(float value, byte[] bytes, int ofs)
        {
            UInt32ToPayloadBytes((uint)BitConverter.SingleToInt32Bits(value), bytes, ofs);
        }

        /// <summary>
        /// Tag id in payload order (least significant byte first), the order PayloadBytesToTagId reads.
        /// </summary>
        public static void TagIdToPayloadBytes(long tagId, byte[] bytes, int ofs)
        {
            for (int i = 0; i < TagIdLen; i++)
            {
                bytes[ofs + i] = (byte)(tagId >> (8 * i));
            }
        }

        /// <summary>
        /// A sensor address in a gateway configuration; same byte order as TagIdToPayloadBytes.
        /// </summary>
        public static void SensorAddressToPayloadBytes(long address, byte[] bytes, int ofs)
        {
            TagIdToPayloadBytes(address, bytes, ofs);
        }
    }
}
