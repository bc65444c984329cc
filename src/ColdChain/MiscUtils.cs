/*
 * Builds localized error messages for missing permissions and restrictions. It also passes probe
 * calibration and quick-temperature requests to TempProbeUtils, using the probe type from the
 * cached app settings.
 */
using EldeLio.Fsm;
using EldeLio.Utils;
using System;

namespace ColdChain
{
    public static class MiscUtils
    {
        public static string GetPermissionErrorMessage(EPermissionEntity permission, string permDesc)
        {
            var msg = new System.Text.StringBuilder();
            msg.Append(Xlt.M("WORD_ERROR", "Error")).Append(". ");
            msg.Append(Xlt.M("MSG_NO_PERMISSION", "The administrator did not grant you the permission"));
            // The enum is cast to int, so its numeric code appears and not its name: permDesc
            // "Reports" with a value of 12 ends the message with " 'Reports' (12)".
            msg.Append(" '").Append(permDesc).Append("' (").Append((int)permission).Append(")");
            return msg.ToString();
        }

        public static string GetRestrictionErrorMessage(EPermissionEntity restriction, string permDesc)
        {
            var msg = new System.Text.StringBuilder();
            msg.Append(Xlt.M("WORD_ERROR", "Error")).Append(". ");
            msg.Append(Xlt.M("MSG_RESTRICTION", "Unable to continue due to restriction"));
            msg.Append(" '").Append(permDesc).Append("' (").Append((int)restriction).Append(")");
            return msg.ToString();
        }

        public static void PerformProbeCalibration(Xamarin.Forms.INavigation navigation, Action completed = null)
        {
            // A new CalibrationVisuals object is created on each call. The optional completed
            // callback is passed along unchanged and may be null.
            var visuals = new BelneZa.TempProbeUtils.CalibrationVisuals();
            BelneZa.TempProbeUtils.PerformProbeCalibration(navigation, EldeLio.AppUtils.AppCache.Settings.ProbeType, completed, visuals);
        }

        public static void PerformQuickTemp(Xamarin.Forms.INavigation navigation)
        {
            BelneZa.TempProbeUtils.PerformQuickTemp(navigation, EldeLio.AppUtils.AppCache.Settings.ProbeType, -999, -999, null);
        }
    }
}
