/*
 * Holds a network address setup that is either automatic (DHCP) or a fixed address, mask and
 * gateway. A new instance starts as DHCP with placeholder static values. Validate cuts each static
 * string to at most 15 characters, and GetIpAddressLabel summarises the choice for display.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    public class DhcpSettings
    {
        public Boolean IsDhcp { get; set; }
        public String StaticIp { get; set; }
        public String StaticMask { get; set; }
        public String StaticGateway { get; set; }

        public DhcpSettings()
        {
            // Default values
            IsDhcp = true;

            StaticIp = "192.168.0.23"; // These should match the defaults
            StaticMask = "255.255.255.0";// in the Bririno radio interface code
            StaticGateway = "192.168.0.1";
        }

        public void Validate()
        {
            // 15 is the length of the longest dotted IPv4 address, 255.255.255.255.
            if (StaticIp.Length > 15)
            {
                StaticIp = StrUtils.Left(StaticIp, 15);
            }
            if (StaticMask.Length > 15)
            {
                StaticMask = StrUtils.Left(StaticMask, 15);
            }
            if (StaticGateway.Length > 15)
            {
                StaticGateway = StrUtils.Left(StaticGateway, 15);
            }
        }


        public String GetIpAddressLabel()
        {
            if(IsDhcp)
                return "Dynamic";
            return "Static " + StaticIp;
        }

    }
}
