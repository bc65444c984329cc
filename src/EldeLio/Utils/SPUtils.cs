/*
 * Sorts lists of SPoint objects in place by numeric description IDs. Each ID string goes through
 * StrUtils.CvtStrToInt with 0 as the second argument. A null list is ignored.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;

namespace EldeLio.Utils {
    public static class SPUtils {
        
        // sort by SP.DescriptionID + SP.Description
        public static void SortSPoints(List<SPoint> items) {
            if (items == null) return;
            // Sorts first by DescriptionID as an integer, then by Description compared ordinally
            // and case-sensitively. List.Sort is not stable, so items equal on both keys may
            // change order.
            items.Sort(delegate(SPoint a, SPoint b) {
                var descIntA = StrUtils.CvtStrToInt(a.DescriptionID, 0);
                var descIntB = StrUtils.CvtStrToInt(b.DescriptionID, 0);
                var cmp = descIntA.CompareTo(descIntB);
                if (cmp == 0) cmp = string.Compare(a.Description, b.Description, System.StringComparison.Ordinal);
                return cmp;
            });
        }

        // sort by Container.DescriptionID + SP.DescriptionID
        public static void SortSPointItems(List<SPointListItem> items) {
            if (items == null) return;
            // Sorts by container ID, then by the item's SP DescriptionID, reusing the container
            // variables to hold the SP IDs. There is no third key, so tied items have no
            // guaranteed order.
            items.Sort(delegate(SPointListItem a, SPointListItem b) {
                var aContainerIdInt = StrUtils.CvtStrToInt(a.Container.DescriptionID, 0);
                var bContainerIdInt = StrUtils.CvtStrToInt(b.Container.DescriptionID, 0);
                var cmp = aContainerIdInt.CompareTo(bContainerIdInt);
                if (cmp == 0) {
                    aContainerIdInt = StrUtils.CvtStrToInt(a.SPDetails.SP.DescriptionID, 0);
                    bContainerIdInt = StrUtils.CvtStrToInt(b.SPDetails.SP.DescriptionID, 0);
                    cmp = aContainerIdInt.CompareTo(bContainerIdInt);
                }
                return cmp;
            });
        }
    }
}
