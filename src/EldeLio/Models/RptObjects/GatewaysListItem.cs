/*
 * Builds the display strings for one gateway list row from a GPDetails. CalcDisplayValues first
 * sets each display field to a translated default. It then overwrites them from the point, its
 * GatewayState and its alert-based reporting state. Any exception leaves whatever was assigned so
 * far. GetGatewayReportingLabel is the translated counterpart of
 * GPDetails.GetCurrentReportingLabel.
 */
using System;
using System.Globalization;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class GatewaysListItem
    {
        public GPDetails GPDetails;

        public HBContainer Container;


        /// <summary>
        /// The setters are private, so these strings change only through CalcDisplayValues and stay
        /// null until it runs.
        /// </summary>
        public string DisplayDataAge { get; private set; }
        public string DisplayDataDate { get; private set; }
        public string DisplayHeartbeatAge { get; private set; }
        public string DisplayHeartbeatDate { get; private set; }

        public string DisplayDescription { get; private set; }
        public string DisplayLocation { get; private set; }
        public string DisplayCodeVersion { get; private set; }
        public string DisplayWaspId { get; private set; }
        public string DisplayStateLabel { get; private set; }
        public string DisplayCodeVersionDate { get; private set; }

        /// <summary>
        /// Call this before reading the Display properties, and again after GPDetails changes. With
        /// accountUtcOffset, dates are formatted by UTCToAccountString. Without it, they are
        /// converted with ToLocalTime to the server's zone and printed in invariant culture.
        /// </summary>
        public void CalcDisplayValues(TimeSpan? accountUtcOffset = null)
        {
            string NA = Utils.Xlt.M("WORD_NA", "N/A");

            // The defaults are set before the try block, so a repeat call does not keep values
            // from an earlier call. DisplayCodeVersionDate is not reset here and keeps its old
            // value until the try block assigns it.
            DisplayDataAge = NA;
            DisplayDataDate = NA;
            DisplayHeartbeatAge = NA;
            DisplayHeartbeatDate = NA;
            DisplayDescription = Utils.Xlt.M("WORD_GATEWAY", "Gateway");
            DisplayLocation = NA;
            DisplayCodeVersion = NA;
            DisplayWaspId = NA;
            DisplayStateLabel = NA;


            // Any exception is caught and ignored. For example, a GPDetails with a null GP throws
            // on the first access, and the row then keeps the translated defaults.
            try
            {
                if (GPDetails != null)
                {
                    DisplayDescription = GPDetails.GP.Description;
                    DisplayLocation = GPDetails.GP.DescriptionID;

                    // A date equal to DateTime.MinValue is treated as missing, so it shows N/A
                    // instead of an age spanning centuries.
                    if (GPDetails.GWState.LastUploadDate != null && GPDetails.GWState.LastUploadDate.Value > DateTime.MinValue)
                    {
                        var d = GPDetails.GWState.LastUploadDate.Value;

                        DisplayDataAge = DateTimeTools.GetDataAgeLabel(d, 0, 10);
                        DisplayDataDate = accountUtcOffset != null ? DateTimeTools.UTCToAccountString(d, accountUtcOffset.Value) : d.ToLocalTime().ToString(CultureInfo.InvariantCulture);
                    }

                    if (GPDetails.GWState.LastHeartbeatDate != null && GPDetails.GWState.LastHeartbeatDate.Value > DateTime.MinValue)
                    {
                        var d = GPDetails.GWState.LastHeartbeatDate.Value;

                        DisplayHeartbeatAge = DateTimeTools.GetDataAgeLabel(d, 0);
                        DisplayHeartbeatDate = accountUtcOffset != null ? DateTimeTools.UTCToAccountString(d, accountUtcOffset.Value) : d.ToLocalTime().ToString(CultureInfo.InvariantCulture);
                    }


                    // Uses translated labels instead of GPDetails.GetCurrentReportingLabel. An
                    // open alert shows "Not reporting", and a stale upload shows "Warning".
                    DisplayStateLabel = GetGatewayReportingLabel(GPDetails.GetCurrentReportingState());
                    // Shows the device id in hex through AddressUtils in its Smart syntax.
                    DisplayWaspId = AddressUtils.LongToHex(GPDetails.GP.DeviceID, AddressUtils.HexAddressSyntax.Smart);
                    DisplayCodeVersion = StrUtils.CodeVersionToString(GPDetails.GWState.SoftwareVersion);
                    // A null SoftwareVersionDate becomes an empty string rather than N/A, because
                    // Nullable ToString returns "" when there is no value. Otherwise it is
                    // formatted in the current culture.
                    DisplayCodeVersionDate = GPDetails.GWState.SoftwareVersionDate.ToString();
                }
            }
            catch (Exception) { }        
        }



        /// <summary>
        /// Each case passes a message key and an English text to Xlt.M. The default branch covers
        /// Unknown and any value outside the enum.
        /// </summary>
        public static string GetGatewayReportingLabel(GatewayState.EReportingState state)
        {
            string ggReportingLabel;

            switch (state)
            {
                case GatewayState.EReportingState.OK:
                    ggReportingLabel = Utils.Xlt.M("GW_STATE_REPORTING", "Reporting");
                    break;

                case GatewayState.EReportingState.Warning:
                    ggReportingLabel = Utils.Xlt.M("GW_STATE_WARNING", "Warning");
                    break;

                case GatewayState.EReportingState.Critical:
                    ggReportingLabel = Utils.Xlt.M("GW_STATE_NOT_REPORTING", "Not reporting");
                    break;

                default:
                    ggReportingLabel = Utils.Xlt.M("GW_STATE_UNKNOWN", "Unknown");
                    break;
            }

            return ggReportingLabel;
        }

    }
}
