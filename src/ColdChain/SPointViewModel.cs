/*
 * Wraps a sensor-point list item for list binding by copying its SPDetails and Container. Display
 * text, color and images are worked out from these on each read. Temperature text follows the
 * cached Celsius setting. The last-update time is shifted from UTC by the account offset held in
 * AppCache. The temperature color and the state label both come from
 * SPDetails.GetCurrentTempState, so they describe the same state.
 */
using EldeLio.Models.RptObjects;
using EldeLio.AppUtils;
using EldeLio.Utils;
using XForms = Xamarin.Forms;
using static EldeLio.Models.RptObjects.SPointState;
using System.IO;

namespace ColdChain
{
    public class SPointViewModel : SPointListItem
    {
        public SPointViewModel(SPointListItem sp)
        {
            SPDetails = sp.SPDetails;
            Container = sp.Container;
        }

        public string DispSpDescription => SPDetails.SP.Description;

        public string DispUnitDescription => Container.Description;

        public string DispTitle => SPDetails.SP.Description;

        /// <summary>
        /// Puts a space between DispLocation and the container description. Container "F", point
        /// "A1" and description "Freezer" give "F-A1 Freezer".
        /// </summary>
        public string DispSubtitle => DispLocation + " " + Container.Description;

        /// <summary>
        /// The null-conditional chain sends a missing SP, and a DeviceID of zero or below, to the
        /// N/A text.
        /// </summary>
        public string DispSensorAddress => (SPDetails?.SP?.DeviceID > 0) ? 
            AddressUtils.LongToHex(SPDetails.SP.DeviceID, AddressUtils.HexAddressSyntax.Smart) : 
            Xlt.M("WORD_NA", "N/A");

        /// <summary>
        /// The container DescriptionID and a hyphen are added in front only when that ID is not
        /// empty. "F" with "A1" gives "F-A1"; an empty container ID gives "A1".
        /// </summary>
        public string DispLocation => ((string.IsNullOrEmpty(Container.DescriptionID)) ? "" : Container.DescriptionID + "-") + 
            SPDetails.SP.DescriptionID; 

        /// <summary>
        /// The stored last temperature is cast to float? before the label is built, so a missing
        /// value is still passed as null.
        /// </summary>
        public string DispTemperature => 
            BelneZa.CommonXltTexts.GetTemperatureLabel((float?)SPDetails.SPState.LastTempValue, AppCache.Settings.UseCelsius);

        public XForms.Color DispTemperatureColor => AppResUtils.GetSPointStateColor(SPDetails.GetCurrentTempState());

        /// <summary>
        /// LastTempDate is treated as UTC and moved to account time with the cached entity's
        /// UTCOffset before regional formatting. A missing date shows N/A.
        /// </summary>
        public string DispLastUpdated =>
            (SPDetails.SPState.LastTempDate.HasValue ?
                DateTimeTools.DateTimeToRegionalFormatString(
                    DateTimeTools.UTCToAccount(SPDetails.SPState.LastTempDate.Value, AppCache.EntityDetails.TzOffset.UTCOffset),
                    AppCache.Settings.UseCelsius) :
                Xlt.M("WORD_NA", "N/A"));

        /// <summary>
        /// The age label is built from the raw LastTempDate, without the account offset that
        /// DispLastUpdated applies.
        /// </summary>
        public string DispLastUpdatedAge => 
            (SPDetails.SPState.LastTempDate.HasValue ?
                DateTimeTools.GetDataAgeLabel(SPDetails.SPState.LastTempDate,0) :
                Xlt.M("WORD_NA", "N/A"));

        public XForms.ImageSource ProfileImageStream
        {
            get
            {
                // Image bytes are looked up from the point's image key, admin data range key and
                // profile key. A null result leaves the image source null.
                var bytes = AppResUtils.GetSpImage(SPDetails.SP.ImagePkey, SPDetails.SP.AdminDataRangePKey, SPDetails.SP.SPointProfilePKey, false);
                XForms.ImageSource imgSource = null;
                if (bytes != null)
                    imgSource = XForms.ImageSource.FromStream(() => new MemoryStream(bytes));
                return imgSource;
            }
        }

        public string DispProfileName
        {
            get
            {
                // A data range found by the admin key takes priority. Only when none is found does
                // the name come from the set-point profile key.
                var adminProfile = AppCache.FindDataRange(SPDetails.SP.AdminDataRangePKey);
                if (adminProfile != null)
                    return adminProfile.DescriptionText;
                else
                    return AppCache.GetSpProfileName(SPDetails.SP.SPointProfilePKey);
            }
        }

        public XForms.ImageSource TempStateImageStream
        {
            get
            {
                XForms.ImageSource imgSource = null;

                var bytes = AppResUtils.GetSpStateImage(SPDetails);
                if (bytes != null)
                    imgSource = XForms.ImageSource.FromStream(() => new MemoryStream(bytes));

                return imgSource;
            }
        }

        public string DispTempState => EvteVikUtils.GetSPointStateDesc(SPDetails.GetCurrentTempState());
    }
}
