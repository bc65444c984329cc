/*
 * Converts 48-bit device addresses between long values and text, either full dotted hex or a
 * 7-character short form. In the short form a leading letter stands for a fixed upper 24-bit
 * prefix and is followed by the low six hex digits. LongToHex produces both forms, HexToLong and
 * PartialHexAddressToLong parse them back, and the letter/prefix pairs in the two directions
 * match, so short forms round-trip. DetectDeviceType classifies text by its first letter only, and
 * GetSimulatedMacAddress builds an address from a fixed byte, a random byte and the clock.
 */
using System;
using System.Text;
using System.Globalization;

using EldeLio.Models.AdminObjects;

namespace EldeLio.Utils
{
    public static class AddressUtils
    {
        /// <summary>
        /// Selects the output format of LongToHex. Plain has no case there and falls to the
        /// default, giving 12 hex digits with no separators.
        /// </summary>
        public enum HexAddressSyntax
        {
            Plain,          // Just 12 hex digits
            FullAddress,    // With periods, full
            WaSPShort,
            HBTempShort,
            RepeaterShort,
            HBShipShort,
            Smart,          // Compresses when possible
            TempProbeShort,
            GatewayShort
        }

        /// <summary>
        /// Only an explicit 0 returns "0". A null address is formatted as zero through the chosen
        /// syntax, for example "00.00.00-00.00.00" in full form.
        /// </summary>
        public static string LongToHex(long? address, HexAddressSyntax syntax = HexAddressSyntax.Smart)
        {
            string buildHex;
            long addressVal = address ?? 0;

            if (address == 0)
            {
                return "0";
            }

            // On a little-endian platform b[0] is the least significant byte. Printing b[5] down
            // to b[0] therefore shows the low 48 bits, most significant first, and the top two
            // bytes are ignored.
            byte[] b = BitConverter.GetBytes(addressVal);

            switch (syntax)
            {
                case HexAddressSyntax.FullAddress:
                    buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    break;

                // Each short syntax checks the top three bytes against one prefix and falls back
                // to the full dotted form when they differ.
                case HexAddressSyntax.HBTempShort:
                    if ((b[5] == 0xbe) && (b[4] == 0xe0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("B{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                case HexAddressSyntax.HBShipShort:
                    if ((b[5] == 0xd0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("D{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                case HexAddressSyntax.WaSPShort:
                    if ((b[5] == 0xaa) && (b[4] == 0xa0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("A{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                case HexAddressSyntax.RepeaterShort:
                    if ((b[5] == 0xcc) && (b[4] == 0xc0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("C{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                case HexAddressSyntax.TempProbeShort:
                    if ((b[5] == 0xe0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("E{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                case HexAddressSyntax.GatewayShort:
                    if ((b[5] == 0xf0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("F{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                // Tries every known prefix in turn. Example: 0xAAA000123456 has bytes AA, A0, 00
                // on top, so it prints "A123456"; an address matching none prints the full form.
                case HexAddressSyntax.Smart:
                    if ((b[5] == 0xbe) && (b[4] == 0xe0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("B{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else if ((b[5] == 0xaa) && (b[4] == 0xa0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("A{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else if ((b[5] == 0xcc) && (b[4] == 0xc0) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("C{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else if ((b[5] == 0xd0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("D{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else if ((b[5] == 0xe0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("E{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else if ((b[5] == 0xf0) && (b[4] == 0x00) && (b[3] == 0x00))
                    {
                        buildHex = string.Format("F{0:X2}{1:X2}{2:X2}", b[2], b[1], b[0]);
                    }
                    else
                    {
                        buildHex = string.Format("{0:X2}.{1:X2}.{2:X2}-{3:X2}.{4:X2}.{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    }
                    break;

                default:
                    buildHex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
                    break;
            }

            return buildHex;
        }

        /// <summary>
        /// Trims and upper-cases the input. Blank input returns 0.
        /// </summary>
        public static long HexToLong(string hexAddress)     // hexAddress can be just 7 hex characters long
        {
            if (string.IsNullOrWhiteSpace(hexAddress))
            {
                return 0;
            }

            hexAddress = hexAddress.Trim().ToUpper();

            // A 7-character input is read as a short form: the letter picks the prefix and the
            // other six characters fill the low digits. Any first letter not listed here, 'B'
            // included, gets the BEE000 prefix. Example: "A123456" becomes 0xAAA000123456.
            if (hexAddress.Length == 7)
            {
                bool isWaSP = (hexAddress[0] == 'A');
                bool isRptr = (hexAddress[0] == 'C');
                bool isShip = (hexAddress[0] == 'D');
                bool isHbTemp = (hexAddress[0] == 'E');
                bool isHbRptr = (hexAddress[0] == 'F');

                hexAddress = hexAddress.Substring(1);

                if (isWaSP)             // A******
                {
                    return PartialHexAddressToLong(hexAddress, "AAA");
                }
                else if (isRptr)        // C******
                {
                    return PartialHexAddressToLong(hexAddress, "CCC");
                }
                else if (isShip)        // D******
                {
                    return PartialHexAddressToLong(hexAddress, "D00");
                }
                else if (isHbTemp)      // E******
                {
                    return PartialHexAddressToLong(hexAddress, "E00");
                }
                else if (isHbRptr)      // F******
                {
                    return PartialHexAddressToLong(hexAddress, "F00");
                }
                else                    // B******
                {
                    return PartialHexAddressToLong(hexAddress, "BEE000");
                }
            }
            else
            {
                // Any other length goes through the general parser with its default prefix. A
                // dotted full address such as "AA.A0.00-12.34.56" loses its separators there and
                // parses to 0xAAA000123456.
                return PartialHexAddressToLong(hexAddress);
            }
        }

        // Converts from chars like 'EF012' to BE:E0:00:00:EF:01
        public static long PartialHexAddressToLong(string sensorIDPattern, string baseAddress = "BEE000")
        {
            long retVal;
            StringBuilder sbHex = new StringBuilder();  // Only hex here
            string up = sensorIDPattern.ToUpper();      // Don't modify the parameter

            for (int i = 0; i < up.Length; i++)
            {
                char ch = up[i];

                if (Char.IsDigit(ch) || (ch >= 'A' && ch <= 'F'))
                {
                    sbHex.Append(ch);
                }
            }

            // Early exit if no valid hex characters
            if (sbHex.Length == 0)
            {
                return 0L;
            }

            // More than 12 hex characters are parsed with the default decimal style instead of
            // hex. Any A-F makes TryParse fail, and then the result is 0.
            if (sbHex.Length > 12)      // This overlaps the base address
            {
                long.TryParse(sbHex.ToString(), out retVal);
            }
            else
            {
                // Pad bse address if needed
                if (baseAddress.Length < 12)
                {
                    baseAddress = baseAddress + new string('0', 12 - baseAddress.Length);
                }

                StringBuilder sbAddr = new StringBuilder(baseAddress);
                for (int i = 0; i < sbHex.Length; i++)
                {
                    sbAddr[i + 12 - sbHex.Length] = sbHex[i];
                }

                // Even if people enter lower-case letters, we will upcase them to match MIA3 addresses.
                long.TryParse(sbAddr.ToString(), NumberStyles.HexNumber, null, out retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Looks only at the first non-blank character, so short and full forms both classify by
        /// their leading hex digit. Anything other than A-F gives Unknown.
        /// </summary>
        public static Device.DevType DetectDeviceType(string hexAddress)
        {
            Device.DevType t = Device.DevType.Unknown;

            if (!string.IsNullOrWhiteSpace(hexAddress))
            {
                string hex = hexAddress.Trim().ToUpper();

                if (hex[0] == 'A')
                {
                    t = Device.DevType.WaSP;
                }
                else if (hex[0] == 'B')
                {
                    t = Device.DevType.HBTemp;
                }
                else if (hex[0] == 'C')
                {
                    t = Device.DevType.HBRepeater;
                }
                else if (hex[0] == 'D')
                {
                    t = Device.DevType.HBTemp;
                }
                else if (hex[0] == 'E')
                {
                    t = Device.DevType.TempProbe;
                }
                else if (hex[0] == 'F')
                {
                    t = Device.DevType.WaSP;
                }
            }

            return t;
        }

        // In some tests we want a functioning WaSP without going through the BLE route
        public static long GetSimulatedMacAddress()
        {
            // Byte 0 is fixed and byte 1 is a random value from 0 to 254, since Next(255) excludes
            // 255. Bytes 2-5 take the four encoded bytes of the current epoch in reverse order.
            byte[] b = new byte[6];
            b[0] = 0xaf;

            Random r = new Random();
            b[1] = (byte)r.Next(255);

            uint time = Utils.DateTimeTools.GetCurrentEpoch();      // big endian
            byte[] timeBff = new byte[4];
            Utils.BinUtils.UInt32ToPayloadBytes((uint)time, timeBff, 0);

            b[2] = timeBff[3];
            b[3] = timeBff[2];
            b[4] = timeBff[1];
            b[5] = timeBff[0];

            return (long)(Utils.BinUtils.BytesToTagIdNatOrder(b, 0));
        }
    }
}
