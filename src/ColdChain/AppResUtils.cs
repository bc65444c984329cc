using EldeLio.AppUtils;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using System;
using System.Linq;
using Xamarin.Forms;

namespace ColdChain
{
    public static class AppResUtils
    {
        #region Enums

        public enum ETdlTemperatureImage
        {
            TempUnknown = 0,
            TempOk = 1,
            TempNot = 2,
            TempBad = 3,
            TempTooHot = 4,
            TempTooCold = 5,
            TempWarning = 6,
            TempIgnored = 7
        }

        #endregion

        #region States Color Resources

        #region States Colors


        public static Color GetThermalStateColor(TemperatureUtils.EThermalState state)
        {
            switch (state)
            {
                case TemperatureUtils.EThermalState.OK:
                    // OK is green, too hot is dark red, too cold is light blue, and anything else
                    // is grey.
                    return Color.FromHex("009933");
                case TemperatureUtils.EThermalState.TooHot:
                    return Color.FromHex("800000");
                case TemperatureUtils.EThermalState.TooCold:
                    return Color.FromHex("4dc3ff");
                default:
                    return Color.FromHex("737373");
            }
        }

        public static Color GetSPointStateColor(SPointState.ETempState state)
        {
            switch (state)
            {
                // Critical and Warning get their own colours, Unknown is grey, and every other
                // state uses the default blue.
                case SPointState.ETempState.Critical:
                    return Color.FromRgb(199, 81, 61);
                case SPointState.ETempState.Warning:
                    return Color.FromRgb(233, 155, 55);
                case SPointState.ETempState.Unknown:
                    return Color.Gray;
                default:
                    return Color.FromRgb(104, 153, 177);
            }
        }

        #endregion

        #endregion

        #region Images Resources

        #region File Names Building

        /// <summary>
        /// Returns true if user is "demo".
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <returns>True if user is "demo"</returns>
        public static bool IsDemoUser(string userName)
        {
            // The match ignores case, so "Demo" and "DEMO" count as well.
            return "demo".Equals(userName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Gets product image based on logger's product id.
        /// </summary>
        /// <param name="productId">Product id string.</param>
        /// <returns>Image name, or default image if product is unknown.</returns>
        public static string GetProductImageName(string productId)
        {
            string imageName = "prod_default.png";
            if (string.IsNullOrWhiteSpace(productId))
            {
                return imageName;
            }
            // Only "SENSOR", in any case, has its own picture; every other id gets the default
            // image.
            if (productId.ToUpper() == "SENSOR")
            {
                imageName = "hb_sensor.jpg";
            }
            return imageName;
        }

        /// <summary>
        /// Gets temperature image based on logger image type.
        /// </summary>
        /// <param name="imageType">Image type.</param>
        /// <returns>Image name, or default image if state is unknown.</returns>
        public static string GetTempImage(ETdlTemperatureImage imageType)
        {
            string tempImage;
            switch (imageType)
            {
                case ETdlTemperatureImage.TempUnknown:
                    tempImage = "temp_unk_32";
                    break;
                case ETdlTemperatureImage.TempIgnored:
                    tempImage = "temp_ignore_32";
                    break;
                case ETdlTemperatureImage.TempOk:
                    tempImage = "temp_ok_32";
                    break;
                case ETdlTemperatureImage.TempNot:
                    tempImage = "temp_not_32";
                    break;
                case ETdlTemperatureImage.TempBad:
                    tempImage = "temp_bad_32";
                    break;
                case ETdlTemperatureImage.TempTooHot:
                    tempImage = "temp_too_hot_32";
                    break;
                case ETdlTemperatureImage.TempTooCold:
                    tempImage = "temp_too_cold_32";
                    break;
                case ETdlTemperatureImage.TempWarning:
                    tempImage = "temp_warn_32";
                    break;
                // Values outside the enum show the "ignored" icon, not the "unknown" one.
                default:
                    tempImage = "temp_ignore_32";
                    break;
            }
            // Example: TempTooHot gives "temp_too_hot_32.png".
            return tempImage + ".png";
        }

        /// <summary>
        /// Returns temperature image file name taking in count range, if any.
        /// </summary>
        /// <param name="value">Double or number value.</param>
        /// <param name="minValue">Nullable minimal value.</param>
        /// <param name="maxValue">Nullable maximal value.</param>
        /// <returns>Temperature image name.</returns>
        public static string GetDataRangeTempImage(float value, double? minValue, double? maxValue)
        {
            RangeUtils.ERangeValidation validation = RangeUtils.CheckValueInRange(value, minValue, maxValue);
            switch (validation)
            {
                case RangeUtils.ERangeValidation.TooHigh:
                    return GetTempImage(ETdlTemperatureImage.TempTooHot);
                case RangeUtils.ERangeValidation.TooLow:
                    return GetTempImage(ETdlTemperatureImage.TempTooCold);
                case RangeUtils.ERangeValidation.Pass:
                    return GetTempImage(ETdlTemperatureImage.TempOk);
            }
            // Any other validation result also shows the OK icon.
            return GetTempImage(ETdlTemperatureImage.TempOk);
        }

        /// <summary>
        /// Gets check box result image by result stroka.
        /// </summary>
        /// <param name="result">Result text.</param>
        /// <param name="noIsProblem">NO is problem flag.</param>
        /// <returns>Image name.</returns>
        public static string GetCheckboxResultImage(string result, bool noIsProblem)
        {
            if (string.IsNullOrWhiteSpace(result))
            {
                return GetCheckboxStateImage(null, noIsProblem);
            }
            // Only the exact text "0" counts as NO; any other non-blank text counts as YES.
            return GetCheckboxStateImage(!FsmActionableHistory.RespNo.Equals(result), noIsProblem);
        }

        /// <summary>
        /// Gets check box state image.
        /// </summary>
        /// <param name="state">State flag. True gives YES, False gives NO, Null gives UNK.</param>
        /// <param name="noIsProblem">NO is problem flag.</param>
        /// <returns>Image name.</returns>
        public static string GetCheckboxStateImage(bool? state, bool noIsProblem)
        {
            if (state == null)
                return "item_check_unk_32.png";
            if (!state.Value)
            {
                // NO gets the "bad" icon only when the caller treats NO as a problem.
                if (!noIsProblem)
                    return "item_check_off_32.png";
                else
                    return "item_check_off_bad_32.png";
            }
            else
                return "item_check_on_32.png";
        }

        /// <summary>
        /// Shortcut for serving generation of temperature image.
        /// </summary>
        /// <param name="state">Temperarue state.</param>
        /// <returns>Temp image name.</returns>
        public static string GetTempImage(TemperatureUtils.EThermalState state)
        {
            string imageName;
            switch (state)
            {
                case TemperatureUtils.EThermalState.OK:
                    imageName = GetTempImage(ETdlTemperatureImage.TempOk);
                    break;
                case TemperatureUtils.EThermalState.TooHot:
                    imageName = GetTempImage(ETdlTemperatureImage.TempTooHot);
                    break;
                case TemperatureUtils.EThermalState.TooCold:
                    imageName = GetTempImage(ETdlTemperatureImage.TempTooCold);
                    break;
                case TemperatureUtils.EThermalState.NA:
                    imageName = GetTempImage(ETdlTemperatureImage.TempUnknown);
                    break;
                default:
                    imageName = GetTempImage(ETdlTemperatureImage.TempUnknown);
                    break;
            }
            return imageName;
        }

        #endregion

        #region HB Images From Server

        /// <summary>
        /// Returns HB image from application HB image cache.
        /// </summary>
        /// <param name="imgType">Image type.</param>
        /// <param name="imgSubtype">Image subtype.</param>
        /// <param name="siz">Desired image size.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetHbImage(HBImage.ImageType imgType, int imgSubtype, HBImage.ImgSize siz = HBImage.ImgSize.sz48)
        {
            byte[] res = null;
            try
            {
                if (AppCache.HbImages != null)
                {
                    foreach (HBImage img in AppCache.HbImages)
                    {
                        // The first image with a matching type and subtype is used; a size outside
                        // the three handled cases gives null.
                        if (img.ImgType == (int)imgType && img.ImgSubType == imgSubtype)
                        {
                            switch (siz)
                            {
                                case HBImage.ImgSize.sz32:
                                    res = img.Img32bytes;
                                    break;
                                case HBImage.ImgSize.sz48:
                                    res = img.Img48bytes;
                                    break;
                                case HBImage.ImgSize.sz64:
                                    res = img.Img64bytes;
                                    break;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        /// <summary>
        /// Returns general S-Point profile image.
        /// </summary>
        /// <param name="profilePKey">SPoint profile PKEY.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetSpProfileImage(long profilePKey)
        {
            return GetHbImage(HBImage.ImageType.Profile, AppCache.GetSpProfileSubtype(profilePKey),
                HBImage.ImgSize.sz48);
        }

        /// <summary>
        /// Gets image for S-Point state.
        /// </summary>
        /// <param name="state">S-Point state.</param>
        /// <param name="addDefrost">Add defrost flag.</param>
        /// <param name="addAck">Add acknowledged flag.</param>
        /// <param name="size">Image size.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetStateImage(SPointState.ETempState state, bool addDefrost, bool addAck, HBImage.ImgSize size = HBImage.ImgSize.sz48)
        {
            // Only state and size pick the image; addDefrost and addAck have no effect on the
            // result.
            return GetHbImage(HBImage.ImageType.State, (int)state, size);
        }

        /// <summary>
        /// Gets image from local caches for s-point based on image relative PKEY and default PKEY.
        /// </summary>
        /// <param name="imagePkey">Image relative PKEY.</param>
        /// <param name="dataRangePKey">Data Range PKEY, if any; to fetch default image bytes.</param>
        /// <param name="sPointProfilePKey">S-Point profile PKEY.</param>
        /// <param name="small">Small size flag.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetSpImage(int imagePkey, int? dataRangePKey, long sPointProfilePKey, bool small)
        {
            byte[] res = null;
            // The lookup order is the cached point image, then the data-range default image, then
            // the profile image; each step runs only when the previous one gave null.
            if (imagePkey > 0)
            {
                string imageTitle;
                res = SPointImagesCache.GetImageBytes(imagePkey, out imageTitle);
            }
            if (res == null)
            {
                DataRange defDataRange = AppCache.FindDataRange(dataRangePKey);
                if (defDataRange != null)
                {
                    res = GetHbImage(HBImage.ImageType.Profile, defDataRange.ImageLink, HBImage.ImgSize.sz48);
                }
            }
            if (res == null)
            {
                res = GetSpProfileImage(sPointProfilePKey);
            }
            return res;
        }

        /// <summary>
        /// Forms FSM related S-Point state image.
        /// </summary>
        /// <param name="spd">S-Point details.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetSpStateImage(SPDetails spd)
        {
            // LastDefrostState 2 sets the defrost flag; only the first alert's AckTime decides
            // acknowledgement.
            bool withDefrost = spd.SPState.LastDefrostState == 2;
            bool isAcknowledged = spd.AlertsList != null && spd.AlertsList.Count > 0 && spd.AlertsList[0].AckTime != null;
            return GetStateImage(spd.GetCurrentTempState(), withDefrost, isAcknowledged, HBImage.ImgSize.sz48);
        }

        /// <summary>
        /// Gets GP state image from HB image cache.
        /// </summary>
        /// <param name="gpd">Group point details.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetGpStateImage(GPDetails gpd)
        {
            bool isAcknowledged = gpd.AlertsList != null && gpd.AlertsList.Count > 0 && gpd.AlertsList[0].AckTime != null;
            // The group's reporting state is cast to ETempState, so the two enums must share
            // numeric values.
            return GetStateImage((SPointState.ETempState)gpd.GetCurrentReportingState(), false, isAcknowledged, HBImage.ImgSize.sz48);
        }

        /// <summary>
        /// Gets misc. image from the HB cache.
        /// </summary>
        /// <param name="imgSubtype">Image subtype.</param>
        /// <param name="size">Size of the image.</param>
        /// <returns>Image bytes.</returns>
        public static byte[] GetMiscImage(int imgSubtype, HBImage.ImgSize size = HBImage.ImgSize.sz48)
        {
            return GetHbImage(HBImage.ImageType.Misc, imgSubtype, size);
        }

        #endregion

        #endregion
    }
}
