/*
 * Holds repeater settings and encodes them as a hexadecimal broadcast string headed "A#5W".
 * GetBroadcastString runs Validate first, so calling it clamps and pads the stored values as a
 * side effect.
 */
using System;
using System.Text;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    public class RepeaterPlusSettings
    {

        /// <summary>
        /// These are single bits 0x01 to 0x10 in one byte. The default ORs all of them except
        /// ACCEPT_REPEATERS, giving 0x1B.
        /// </summary>
        public const Byte FLAG_RPTPLUS_ACCEPT_HBTEMP = 0x01;
        public const Byte FLAG_RPTPLUS_ACCEPT_HBSHIP = 0x02;
        public const Byte FLAG_RPTPLUS_ACCEPT_REPEATERS = 0x04;
        public const Byte FLAG_RPTPLUS_ACCEPT_OTHER = 0x08;
        public const Byte FLAG_RPTPLUS_ONLY_PRIORITY = 0x10;


        public String RepeaterAddr { get; set; }

        public String ExclusiveAddress { get; set; }

        public UInt16 BroadcastTimeSecs { get; set; }           // originally 0-65534 mapped to 0-600 secs


        public UInt16 ExpirationTimeMins { get; set; }

        public Byte Flags { get; set; }


        public RepeaterPlusSettings()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            RepeaterAddr = "";
            ExclusiveAddress = "";
            BroadcastTimeSecs = 20;
            ExpirationTimeMins = 10;
            Flags = FLAG_RPTPLUS_ACCEPT_HBTEMP | FLAG_RPTPLUS_ACCEPT_HBSHIP | FLAG_RPTPLUS_ACCEPT_OTHER | FLAG_RPTPLUS_ONLY_PRIORITY;
        }

        public void Validate()
        {
            // BroadcastTimeSecs is clamped to 5–600. ExpirationTimeMins is sent without clamping.
            if (BroadcastTimeSecs < 5)
            {
                BroadcastTimeSecs = 5;
            }

            if (BroadcastTimeSecs > 600)
            {
                BroadcastTimeSecs = 600;
            }

            // Prepending six zeros gives a short or empty address at least six characters for
            // StrUtils.Right to cut from.
            RepeaterAddr = "000000" + RepeaterAddr;             // Beware all callers need to convert Wasp:xx:xx:xx:xx:xx to Bririno xx:xx:xx:xx:xx:xx23 for BN radios when required
            RepeaterAddr = StrUtils.Right(RepeaterAddr, 6);

            ExclusiveAddress = "000000" + ExclusiveAddress;
            ExclusiveAddress = StrUtils.Right(ExclusiveAddress, 6);
        }

        public String GetBroadcastString()
        {
            Validate();

            StringBuilder sb = new StringBuilder();

            sb.Append("A#5");
            sb.Append('W');
            sb.Append(RepeaterAddr);
            // With defaults the numeric fields read 000A (10 minutes), 0014 (20 seconds) and 1B.
            // Each is zero-padded to a fixed width of 4, 4 and 2 hex digits.
            sb.Append(ExpirationTimeMins.ToString("X4"));
            sb.Append(BroadcastTimeSecs.ToString("X4"));
            sb.Append(Flags.ToString("X2"));
            sb.Append(ExclusiveAddress);
            return sb.ToString();
        }


        public Boolean GetFlag(Byte flag)
        {
            // This is true when any bit of the mask is set.
            return ((Flags & flag) > 0);
        }

        public void SetFlag(Byte flag, Boolean active)
        {
            if (active)
                Flags |= flag;
            else
                Flags &= (Byte)~flag;
        }

    }
}
