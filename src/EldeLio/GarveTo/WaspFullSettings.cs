/*
 * Keeps the Wi-Fi credentials, feature bits, send interval and IP settings for a Wasp device and
 * turns them into short text strings sent as advertising packets. BuildCfgStartBroadcastString
 * gives the start string for WaspAddrFilter, BuildConfigPackets builds an ordered CfgPacket list,
 * and BuildCfgAdvertisementString renders one list entry by index. Validate normalizes the filter,
 * SSID length, send interval and Dhcp; BuildConfigPackets does not call it, so it should run
 * first. Numbers and lengths are sent as single characters offset by 33.
 */
using EldeLio.Utils;
using System.Collections.Generic;
using System.Text;

namespace EldeLio.GarveTo
{
    public class WaspFullSettings
    {
        public const int MaxSsidLen = 32;
        public const int MaxPassLen = 63;
        private const int MaxAdvertPayloadSize = 20;
        /// <summary>
        /// One less than MaxAdvertPayloadSize, leaving room for the position character in front of
        /// each credential chunk.
        /// </summary>
        private const int MaxCredentialsChunkSize = 19;
        private const char SeedChar = '!';

        public string WaspAddrFilter { get; set; }
        public string Ssid { get; set; }
        public string Pass { get; set; }
        public uint Features { get; set; } 
        /// <summary>
        /// Kept between 2 and 600 by Validate and sent as hex in the first config packet.
        /// </summary>
        public ushort SendInterval { get; set; }
        
        public byte SecurityType { get; set; }
        public DhcpSettings Dhcp { get; set; }

        public WaspFullSettings()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            WaspAddrFilter = "";
            Ssid = string.Empty;
            Pass = string.Empty;
            Features = (uint)0;
            SendInterval = 5;
            SecurityType = 0;
            Dhcp = new DhcpSettings();
            Validate();
        }

        /// <summary>
        /// Turns the address into plain hex and keeps StrUtils.Right of six characters, the same
        /// width Validate produces.
        /// </summary>
        public void InitializeWaspAddressFilter(long address)
        {
            string tmp = AddressUtils.LongToHex(address, AddressUtils.HexAddressSyntax.Plain);
            WaspAddrFilter = StrUtils.Right(tmp, 6);
        }

        /// <summary>
        /// Returns false with a message for an SSID over 32 or a password over 63 characters,
        /// checked in that order so only the first problem is reported. A password under 5
        /// characters only sets a warning and still returns true, e.g. "abc" gives true with "Pass
        /// possibly too short (3)". Ssid and Pass must be non-null.
        /// </summary>
        public bool AreSettingsValid(out string message)
        {
            bool ret = true;
            message = string.Empty;

            int ssidLen = Ssid.Length;
            int passLen = Pass.Length;

            if (ssidLen > MaxSsidLen)
            {
                message = string.Format("SSID too long ({0}). Max len = {1}", ssidLen, MaxSsidLen);
                ret = false;
            }

            if (ret && passLen > MaxPassLen)
            {
                message = string.Format("Pass too long ({0}). Max len = {1}", passLen, MaxPassLen);
                ret = false;
            }

            if (ret && passLen < 5)
            {
                message = string.Format("Pass possibly too short ({0}). Min len = 5", passLen);
            }

            return ret;
        }

        public void Validate()
        {
            if( Dhcp == null )
            {
                Dhcp = new DhcpSettings();
            }
            Dhcp.Validate();

            if (Ssid.Length > MaxSsidLen)
            {
                Ssid = StrUtils.Left(Ssid, MaxSsidLen); // Silently cut off the last  
            }                                            // chars to fit the limit

            // Six '0' characters go in front before StrUtils.Right cuts to six, so a short filter
            // comes out zero-filled on the left and upper-cased; a null filter becomes the zeros
            // alone.
            WaspAddrFilter = StrUtils.Right("000000" + WaspAddrFilter, 6).ToUpper();

            // Clamps the interval, e.g. 0 or 1 become 2 and 900 becomes 600.
            if (SendInterval < 2)
            {
                SendInterval = 2;
            }
            if (SendInterval > 600)     // Wasp hub can send Wasp data every 10 minutes
            {
                SendInterval = 600;
            }
        }

        /// <summary>
        /// True when any bit of the mask is set, so a multi-bit mask that is only partly set counts
        /// as on and ToggleFeature then switches it off.
        /// </summary>
        public bool HasFeature(uint feature)
        {
            return ((Features & feature) != 0);
        }

        public void SetFeature(uint feature, bool on)
        {
            if (on)
            {
                Features = NumUtils.SetBitValue(Features, feature);
            }
            else
            {
                Features = NumUtils.ResetBitValue(Features, feature);
            }
        }

        public void ToggleFeature(uint feature)
        {
            SetFeature(feature, !(HasFeature(feature)));
        }

        /// <summary>
        /// Adds the low byte of each SSID character into a 16-bit total that wraps past 65535, e.g.
        /// "AB" gives 65 + 66 = 131; GetPassCrc16 does the same over Pass.
        /// </summary>
        public ushort GetSsidCrc16()
        {
            ushort ret = 0;
            for (int i = 0; i < Ssid.Length; i++)
            {
                ret += (byte)Ssid[i];
            }
            
            return ret;
        }

        public ushort GetPassCrc16()
        {
            ushort ret = 0;
            for (int i = 0; i < Pass.Length; i++)
            {
                ret += (byte)Pass[i];
            }

            return ret;
        }

        public string SecurityTypeLabel()
        {
            return SecurityTypeLabel(SecurityType);
        }
        /// <summary>
        /// Codes 1 to 7 have names; 0, the default, and any other value give Auto.
        /// </summary>
        public static string SecurityTypeLabel( byte st )
        {
            string ret = "Auto";
            switch ( st )
            {
                case 7: ret = "OPEN"; break;
                case 1: ret = "WEP"; break;
                case 2: ret = "WPA1 - TKIP"; break;
                case 3: ret = "WPA1 - AES"; break;
                case 4: ret = "WPA2 - AES"; break;
                case 5: ret = "WPA2 - TKIP"; break;
                case 6: ret = "WPA2 - Mixed"; break;
            }
            return ret;
        }

        public string GetIpAddressLabel()
        {
            if (Dhcp == null) return "error";
            return Dhcp.GetIpAddressLabel();
        }

        /* Communication with the remote Wasp devices is performed 
         * using advertising packets.
         * 
         * First a start packet is sent (from the viewpoint of the Wasp 
         * device, receiving this packet is interpreted as an indication 
         * that the configuration utility started talking and it should 
         * listen to the packets that follow).
         * 
         * The whole transmission consists of several advertising packets that
         * are sent in sequence; the remote Wasp devices take only those 
         * that match the WaspAddrFilter value loaded previously
         */

        public string BuildCfgStartBroadcastString()
        {
            // Validate runs first so the filter is six upper-case characters, e.g. filter 0001A2
            // gives "A#3G0001A2".
            Validate();

            StringBuilder advertString = new StringBuilder();

            advertString.Append("A#" + 3);
            advertString.Append('G');
            advertString.Append(WaspAddrFilter);

            return advertString.ToString();
        }

        /// <summary>
        /// PacketName is set by BuildConfigPackets after construction and is not written into the
        /// advertisement string.
        /// </summary>
        public class CfgPacket
        {
            public byte DataType;
            public string Payload;
            public string PacketName;

            public CfgPacket(byte dataType, string payload)
            {
                DataType = dataType;
                Payload = payload;
            }
        }

        /// <summary>
        /// Renders packets[index] as "A#4" (Append of the byte 4 writes the text "4"), then offset
        /// characters for position, data type and payload length, then at most 20 payload
        /// characters; an index outside the list returns an empty string. Example: index 0 with
        /// DataType 1 starts "A#4!\"".
        /// </summary>
        public string BuildCfgAdvertisementString(List<CfgPacket> packets, int index)
        {
            StringBuilder advertString = new StringBuilder();

            if (index >= 0 && index < packets.Count)
            {
                var packet = packets[index];

                advertString.Append("A#");
                advertString.Append((byte)4);

                advertString.Append((char)(33 + index));        // Packet sequence number, 0-based
                advertString.Append((char)(33 + packet.DataType));                // Packet Type
                advertString.Append((char)(33 + packet.Payload.Length));          // Packet Len
                advertString.Append(StrUtils.Left(packet.Payload, MaxAdvertPayloadSize));  // Packet Data (max 20 chars)
            }

            return advertString.ToString();
        }

        /// <summary>
        /// Order is fixed: initialization, Wi-Fi header, SSID chunks, password chunks, then one
        /// DHCP packet or static IP, mask and gateway packets, then footer. List position becomes
        /// the sequence character, and Dhcp must be non-null.
        /// </summary>
        public List<CfgPacket> BuildConfigPackets()
        {
            List<CfgPacket> packets = new List<CfgPacket>(10);
            CfgPacket tmp;

            StringBuilder sb = new StringBuilder();

            /***
             * Initialization
             */
            tmp = new CfgPacket( 0x01, "" );
            // The payload is filled at the end, once the total packet count is known.
            tmp.PacketName = "Initialization";
            packets.Add(tmp);

            /***
             * Wi-Fi header
             */
            sb.Clear();
            // SSID length, SSID byte sum in hex, password length, password byte sum, then security
            // type; an 8-character SSID starts with (char)41, ')'.
            sb.Append((char)(33 + Ssid.Length));
            sb.Append(StrUtils.CvtIntToHex(GetSsidCrc16()));
            sb.Append((char)(33 + Pass.Length));
            sb.Append(StrUtils.CvtIntToHex(GetPassCrc16()));
            sb.Append((char)(33 + SecurityType));

            tmp = new CfgPacket( 0x02, sb.ToString());
            tmp.PacketName = "Wi-Fi header";
            packets.Add(tmp);

            /**
             * SSID
             */
            int index = 0;
            // Splits the SSID into chunks of up to 19 characters, each payload being the chunk
            // start as an offset character plus the FlipEncrypt result; an empty SSID adds no
            // packets.
            while ((Ssid.Length - index) > 0)
            {
                sb.Clear();

                int chunkLen = Ssid.Length - index;
                if (chunkLen > MaxCredentialsChunkSize)
                {
                    chunkLen = MaxCredentialsChunkSize;
                }

                // add current position
                sb.Append( (char) (33 + (byte)index) );

                // prepare chunk
                var chunk = new StringBuilder();
                for (int i = 0; i < chunkLen; i++)
                {
                    chunk.Append( Ssid[index+i] );
                }

                // append encoded chunk
                sb.Append(CryptUtils.FlipEncrypt(chunk.ToString()));

                // insert packet into seq.
                tmp = new CfgPacket(0x03, sb.ToString());
                tmp.PacketName = "SSID";
                packets.Add(tmp);

                // push delimiter
                index += chunkLen;
            }

            /**
            * Pass
            */
            index = 0;
            // Same chunking for the password, e.g. 25 characters give a 19-character chunk at
            // position 0 ('!') and a 6-character chunk at position 19 ('4').
            while ((Pass.Length - index) > 0)
            {
                sb.Clear();

                int chunkLen = Pass.Length - index;
                if (chunkLen > MaxCredentialsChunkSize)
                {
                    chunkLen = MaxCredentialsChunkSize;
                }

                // add current position
                sb.Append((char)(33 + (byte)index));

                // prepare chunk
                var chunk = new StringBuilder();
                for (int i = 0; i < chunkLen; i++)
                {
                    chunk.Append(Pass[index + i]);
                }

                // append encoded chunk
                sb.Append(CryptUtils.FlipEncrypt(chunk.ToString()));

                // insert packet into seq.
                tmp = new CfgPacket(0x04, sb.ToString());
                tmp.PacketName = "Pass";
                packets.Add(tmp);

                // push delimiter
                index += chunkLen;
            }

            /**
             * Static IP
             */ 
            if( Dhcp.IsDhcp )
            {
                // With DHCP one type 6 packet carrying only 'R' is sent.
                sb.Clear();
                sb.Append('R');
                
                tmp = new CfgPacket(0x06, sb.ToString());
                tmp.PacketName = "DHCP";
                packets.Add(tmp);
            }
            else
            {
                // Static addressing sends type 6 with 'Q' and the IP, then types 7 and 8 for mask
                // and gateway, each text led by its length as an offset character.
                sb.Clear();
                sb.Append('Q');
                sb.Append((char)(33 + Dhcp.StaticIp.Length));
                sb.Append(Dhcp.StaticIp);

                tmp = new CfgPacket(0x06, sb.ToString());
                tmp.PacketName = "Static IP";
                packets.Add(tmp);

                sb.Clear();
                sb.Append((char)(33 + Dhcp.StaticMask.Length));
                sb.Append(Dhcp.StaticMask);

                tmp = new CfgPacket(0x07, sb.ToString());
                tmp.PacketName = "Network mask";
                packets.Add(tmp);

                sb.Clear();
                sb.Append((char)(33 + Dhcp.StaticGateway.Length));
                sb.Append(Dhcp.StaticGateway);

                tmp = new CfgPacket(0x08, sb.ToString());
                tmp.PacketName = "Gateway";
                packets.Add(tmp);
            }

            /**
             * Footer
             */
            sb.Clear();
            sb.Append(StrUtils.CvtIntToHex((ushort)1));     // Reserved data - must be 0x01

            tmp = new CfgPacket(0x05, sb.ToString());
            tmp.PacketName = "Footer";
            packets.Add(tmp);
            
            /**
             * Initialization
             */            
            sb.Clear();
            // The count includes the initialization and footer packets, e.g. a 10-character SSID,
            // 25-character password and DHCP give 7 packets, written as (char)40, '('.
            sb.Append((char)(33 + packets.Count));
            sb.Append( StrUtils.CvtIntToHex(Features) );
            sb.Append( StrUtils.CvtIntToHex(SendInterval) );

            packets[0].Payload = sb.ToString();

            return packets;
        }

    }
}
