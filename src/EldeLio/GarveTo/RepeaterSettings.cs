/*
 * Holds repeater scan and broadcast settings and encodes them as a hexadecimal string headed
 * "A#1W". Unlike RepeaterPlusSettings, GetBroadcastString here does not call Validate, so callers
 * must run Validate first to get clamped and padded values.
 */
using System;
using System.Text;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    public class RepeaterSettings
    {
        public Byte MaxScanRes { get; set; }

        public UInt16 ScanInterval { get; set; }            // originally 0-2 mapped to 0-600 secs (0=5,1=100,2=300)

        public UInt16 BroadcastTime { get; set; }           // originally 0-65534 mapped to 0-600 secs

        public Boolean IsAcceptOnlyPriority { get; set; }

        public Boolean IsAcceptRepeaters { get; set; }

        public String RepeaterAddr { get; set; }

        public String ExclusiveAddress { get; set; }

        public RepeaterSettings()
        {
            SetDefaults();
        }
        public void SetDefaults()
        {
            MaxScanRes = 6;
            ScanInterval = 300;
            BroadcastTime = 20;
            IsAcceptOnlyPriority = false;
            IsAcceptRepeaters = false;
            RepeaterAddr = "";
            ExclusiveAddress = "";
        }

        public void Validate()
        {
            // Only lower bounds are enforced: MaxScanRes is at least 1 and BroadcastTime is at
            // least 5.
            if (MaxScanRes < 1)
            {
                MaxScanRes = 1;
            }

            if (BroadcastTime < 5)
            {
                BroadcastTime = 5;
            }

            // The repeater address is padded to four characters here, while the exclusive address
            // gets six.
            RepeaterAddr = "0000" + RepeaterAddr;
            RepeaterAddr = StrUtils.Right(RepeaterAddr, 4);

            ExclusiveAddress = "000000" + ExclusiveAddress;
            ExclusiveAddress = StrUtils.Right(ExclusiveAddress, 6);
        }

        public String GetBroadcastString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("A#1");
            sb.Append('W');
            sb.Append(RepeaterAddr);
            sb.Append(MaxScanRes.ToString("X2"));
            sb.Append(ScanInterval.ToString("X4"));
            sb.Append(BroadcastTime.ToString("X4"));
            // Bit 0 marks accept-only-priority and bit 1 accept-repeaters, so both true gives 03.
            // With defaults the fields encode as 06, 012C, 0014 and 00 for scan results, interval,
            // broadcast time and this byte.
            Byte b = 0;
            if(IsAcceptOnlyPriority)
                b |= 1;
            if(IsAcceptRepeaters)
                b |= 2;
            sb.Append(b.ToString("X2"));
            sb.Append(ExclusiveAddress);
            return sb.ToString();
        }

    }
}
