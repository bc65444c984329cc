/*
 * Holds a gateway's Wi-Fi settings, meaning SSID, authentication mode with its credentials, and
 * DHCP or static IP, and renders them as an XML rci_request setting the wlan0 wireless and
 * interface sections. SetDefaults, run by the constructor, resets every field and calls Validate,
 * which makes sure Dhcp exists and truncates the SSID to MaxSsidLen. GetSettingsRciString reads
 * Dhcp without a null check, so Validate should have run after any change to Dhcp.
 */
using System.IO;
using System.Xml;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    public class WiFiGatewaySettings
    {
        /// <summary>
        /// Member names are written verbatim into the XML through ToString, so renaming a member
        /// changes the text sent.
        /// </summary>
        public enum EAuthentication
        {
            open,
            shared_key,
            wpa_psk,
            wpa_auth
        };

        /// <summary>
        /// Also written by name, into eap_type, and only for wpa_auth.
        /// </summary>
        public enum EEapType
        {
            leap,
            peap
        };

        public const int MaxSsidLen = 32;
        public const int MaxPassLen = 63;

        public long DeviceAddress { get; set; } = 0;
        public string Ssid { get; set; } = string.Empty;
        
        public EAuthentication Authentication { get; set; } = EAuthentication.wpa_psk;
        public string Passkey { get; set; } = string.Empty;
        public string AuthUsername { get; set; } = string.Empty;
        public EEapType AuthEapType { get; set; } = EEapType.leap;
        public string AuthAnonIdentity { get; set; } = string.Empty;

        public DhcpSettings Dhcp { get; set; }

        public WiFiGatewaySettings()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            DeviceAddress = 0;
            Ssid = string.Empty;
            Authentication = EAuthentication.wpa_psk;
            Passkey = string.Empty;
            AuthUsername = string.Empty;
            AuthEapType = EEapType.leap;
            AuthAnonIdentity = string.Empty;
            Dhcp = new DhcpSettings();
            Validate();
        }

        /// <summary>
        /// shared_key is the only mode labelled WEP key, matching the wepkey1 element
        /// GetSettingsRciString writes for it.
        /// </summary>
        public static string GetPasswordFieldName(EAuthentication authentication)
        {
            string ret;
            if (authentication == EAuthentication.shared_key)
            {
                ret = "WEP key";
            }
            else
            {
                ret = "Password";
            }

            return ret;
        }
        public string GetPasswordFieldName()
        {
            return GetPasswordFieldName(Authentication);
        }

        /// <summary>
        /// Builds one string with no XML declaration, indentation or line breaks, e.g. for open and
        /// DHCP: &lt;rci_request&gt;&lt;set_setting&gt;&lt;wireless
        /// name="wlan0"&gt;&lt;authentication&gt;open&lt;/authentication&gt;&lt;ssid&gt;...&lt;/ssid&gt;&lt;/wireless&gt;&lt;interface
        /// name="wlan0"&gt;&lt;dhcp&gt;on&lt;/dhcp&gt;&lt;static&gt;off&lt;/static&gt;&lt;/interface&gt;&lt;/set_setting&gt;&lt;/rci_request&gt;.
        /// Text goes through WriteString, so characters such as &amp; and &lt; in the SSID or keys
        /// are escaped.
        /// </summary>
        public string GetSettingsRciString()
        {
            string ret;

            using (StringWriter stringWriter = new StringWriter())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                settings.OmitXmlDeclaration = true;
                settings.NewLineChars = "";
                settings.NewLineHandling = NewLineHandling.None;

                XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings);

                xmlWriter.WriteStartElement("rci_request");             // open rci_request

                xmlWriter.WriteStartElement("set_setting");             // open set_setting
                xmlWriter.WriteStartElement("wireless");                // open wireless
                xmlWriter.WriteAttributeString("name", "wlan0");

                xmlWriter.WriteStartElement("authentication");          // open authentication
                xmlWriter.WriteString(Authentication.ToString());
                xmlWriter.WriteEndElement();                            // close authentication

                xmlWriter.WriteStartElement("ssid");                    // open ssid
                xmlWriter.WriteString(Ssid);
                xmlWriter.WriteEndElement();                            // close ssid

                // shared_key sends Passkey as wepkey1, wpa_psk as wpa_psk, wpa_auth sends
                // username, password, EAP type and anonymous identity, and open sends no
                // credentials.
                switch (Authentication)
                {
                    case EAuthentication.shared_key:
                        xmlWriter.WriteStartElement("wepkey1");         // open wepkey
                        xmlWriter.WriteString(Passkey);
                        xmlWriter.WriteEndElement();                    // close wepkey
                        break;

                    case EAuthentication.wpa_psk:
                        xmlWriter.WriteStartElement("wpa_psk");         // open wpa_psk
                        xmlWriter.WriteString(Passkey);
                        xmlWriter.WriteEndElement();                    // close wpa_psk
                        break;

                    case EAuthentication.wpa_auth:
                        xmlWriter.WriteStartElement("wpa_username");    // open wpa_username
                        xmlWriter.WriteString(AuthUsername);
                        xmlWriter.WriteEndElement();                    // close wpa_username

                        xmlWriter.WriteStartElement("wpa_password");    // open wpa_password
                        xmlWriter.WriteString(Passkey);
                        xmlWriter.WriteEndElement();                    // close wpa_password

                        xmlWriter.WriteStartElement("eap_type");        // open eap_type
                        xmlWriter.WriteString(AuthEapType.ToString());
                        xmlWriter.WriteEndElement();                    // close eap_type

                        xmlWriter.WriteStartElement("anonymous_identity");      // open anonymous_identity
                        xmlWriter.WriteString(AuthAnonIdentity);
                        xmlWriter.WriteEndElement();                            // close anonymous_identity
                        break;

                    case EAuthentication.open:
                        break;
                }

                xmlWriter.WriteEndElement();                            // close wireless


                /* *
                 * IP Address settings
                 * */
                xmlWriter.WriteStartElement("interface");
                xmlWriter.WriteAttributeString("name", "wlan0");

                // dhcp and static are written in both branches with opposite on/off values; ip,
                // subnet and gateway appear only for static addressing.
                if (Dhcp.IsDhcp)
                {
                    xmlWriter.WriteStartElement("dhcp");
                    xmlWriter.WriteString("on");
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("static");
                    xmlWriter.WriteString("off");
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    xmlWriter.WriteStartElement("dhcp");
                    xmlWriter.WriteString("off");
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("static");
                    xmlWriter.WriteString("on");
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("ip");
                    xmlWriter.WriteString(Dhcp.StaticIp);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("subnet");
                    xmlWriter.WriteString(Dhcp.StaticMask);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("gateway");
                    xmlWriter.WriteString(Dhcp.StaticGateway);
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();                            // close interface

                /* *
                 * Finalize the set_setting command
                 * */
                xmlWriter.WriteEndElement();                            // close set_setting
                xmlWriter.WriteEndElement();                            // close rci_request

                xmlWriter.WriteEndDocument();
                // Flush pushes buffered output into the StringWriter; reading it earlier could
                // return incomplete text.
                xmlWriter.Flush();

                ret = stringWriter.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Creates Dhcp if it was set to null, validates it, then cuts the SSID to 32 characters;
        /// Ssid must be non-null.
        /// </summary>
        public void Validate()
        {
            if (Dhcp == null)
            {
                Dhcp = new DhcpSettings();
            }
            Dhcp.Validate();

            if (Ssid.Length > MaxSsidLen)
            {
                Ssid = StrUtils.Left(Ssid, MaxSsidLen); // Silently cut off the last  
            }                                            // chars to fit the limit
        }

        /// <summary>
        /// Gives "error" when Dhcp is null, which happens only if the property was set to null
        /// after the last Validate; otherwise DhcpSettings supplies the label.
        /// </summary>
        public string GetIpAddressLabel()
        {
            if (Dhcp == null) return "error";
            return Dhcp.GetIpAddressLabel();
        }
    }
}
