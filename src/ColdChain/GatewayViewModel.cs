/*
 * Wraps a gateway list item for display by copying its GPDetails and Container. The display text
 * and the state image are then worked out from GPDetails each time a property is read.
 */
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using System.IO;
using XForms = Xamarin.Forms;

namespace ColdChain
{
    public class GatewayViewModel : GatewaysListItem
    {
        public GatewayViewModel(GatewaysListItem gw)
        {
            GPDetails = gw.GPDetails;
            Container = gw.Container;
        }

        public string DispTitle => GPDetails.GP.Description;

        /// <summary>
        /// A missing GPDetails or GP, or a DeviceID of zero or below, shows the N/A text instead of
        /// a hex address.
        /// </summary>
        public string DispSubtitle => (GPDetails?.GP?.DeviceID > 0) ? AddressUtils.LongToHex(GPDetails.GP.DeviceID, AddressUtils.HexAddressSyntax.Smart) : Xlt.M("WORD_NA", "N/A");

        public string DispLocation => GPDetails.GP.DescriptionID;

        public string DispLastUpdatedAge => (GPDetails.GWState.LastHeartbeatDate.HasValue ? DateTimeTools.GetDataAgeLabel(GPDetails.GWState.LastHeartbeatDate,0) : Xlt.M("WORD_NA", "N/A"));

        public XForms.ImageSource AlertStateImageStream
        {
            get
            {
                XForms.ImageSource imgSource = null;

                var bytes = AppResUtils.GetGpStateImage(GPDetails);
                // With no image bytes the source stays null; otherwise each stream request wraps
                // the same bytes in a new MemoryStream.
                if (bytes != null)
                    imgSource = XForms.ImageSource.FromStream(() => new MemoryStream(bytes));

                return imgSource;
            }

        }
    }
}
