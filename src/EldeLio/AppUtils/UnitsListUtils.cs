using System;
using System.Collections.Generic;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;

namespace EldeLio.AppUtils
{
    /// <summary>
    /// Builds list of s-points in a hierarchical format.
    /// Unit head, and list os s-points in a unit unit.
    /// </summary>
    public static class UnitsListUtils
    {
        /// <summary>
        /// Builds list of units.
        /// Each unit item will have a list of s-points belong that unit.
        /// </summary>
        /// <param name="sPoints">S-Points list.</param>
        /// <returns>Units list.</returns>
        public static List<UnitsListItemBase> BuildListOfUnits(List<SPointListItem> sPoints)
        {
            // Get dictionary of units
            Dictionary<long, UnitsListItemUnit> dict = new Dictionary<long, UnitsListItemUnit>();
            foreach (SPointListItem sPoint in sPoints)
            {
                // Units are keyed by Container.Pkey, so each container gives exactly one header
                // however many points it holds.
                if (!dict.ContainsKey(sPoint.Container.Pkey))
                {
                    UnitsListItemUnit unitListItem = new UnitsListItemUnit();
                    unitListItem.Unit = sPoint.Container;
                    unitListItem.SPoints = new List<SPointListItem>();
                    unitListItem.Visible = true;
                    unitListItem.Expanded = false;
                    dict.Add(sPoint.Container.Pkey, unitListItem);
                }
                // Because it is possible that there are more then one element with same key
                if (dict.ContainsKey(sPoint.Container.Pkey))
                {
                    dict[sPoint.Container.Pkey].SPoints.Add(sPoint);
                }
            }
            // Build real list
            List<UnitsListItemUnit> unitsList = new List<UnitsListItemUnit>();
            foreach (UnitsListItemUnit value in dict.Values)
            {
                unitsList.Add(value);
            }
            // Units sort by DescriptionID read as a number; a value that does not parse counts as
            // 0 and sorts first.
            unitsList.Sort(CompareUnits);
            foreach (UnitsListItemUnit unitItem in unitsList)
            {
                unitItem.SPoints.Sort(CompareSPoints);
            }

            // The output is flat: each unit header comes straight before its own points. Points
            // start hidden and units start collapsed.
            List<UnitsListItemBase> unitItemList = new List<UnitsListItemBase>();
            foreach (UnitsListItemUnit unit in unitsList)
            {
                unitItemList.Add(unit);

                foreach (SPointListItem sPoint in unit.SPoints)
                {
                    UnitsListItemSPoint item = new UnitsListItemSPoint();
                    item.SPointItem = sPoint;
                    item.Visible = false;
                    unitItemList.Add(item);
                }
            }
            return unitItemList;
        }

        /// <summary>
        /// Unit item comparer.
        /// </summary>
        /// <param name="a">Unit item a.</param>
        /// <param name="b">Unit item b.</param>
        /// <returns>Comparison result.</returns>
        private static int CompareUnits(UnitsListItemUnit a, UnitsListItemUnit b)
        {
            // A numeric compare puts "2" before "10", which a string compare would not.
            long descrId1 = StrUtils.CvtStrToLong(a.Unit.DescriptionID, 0);
            long descrId2 = StrUtils.CvtStrToLong(b.Unit.DescriptionID, 0);
            return descrId1.CompareTo(descrId2);
        }

        /// <summary>
        /// Points sort by their own numeric DescriptionID, with the same rule of 0 for unparsable
        /// text.
        /// </summary>
        private static int CompareSPoints(SPointListItem a, SPointListItem b)
        {
            long descrId1 = StrUtils.CvtStrToLong(a.SPDetails.SP.DescriptionID, 0);
            long descrId2 = StrUtils.CvtStrToLong(b.SPDetails.SP.DescriptionID, 0);
            return descrId1.CompareTo(descrId2);
        }

        /// <summary>
        /// Expands or collapses unit item.
        /// </summary>
        /// <param name="unit">Unit item to expand or collapse.</param>
        /// <param name="listItems">List of items to process.</param>
        public static void ExpandCollapseUnit(List<UnitsListItemBase> listItems, UnitsListItemUnit unit)
        {
            if (listItems == null || unit == null)
            {
                return;
            }
            // toggle expanded setting for the unit
            unit.Expanded = !unit.Expanded;
            bool expanded = unit.Expanded;
            // Process all items
            foreach (UnitsListItemBase item in listItems)
            {
                if (item is UnitsListItemSPoint)
                {
                    UnitsListItemSPoint spItem = item as UnitsListItemSPoint;
                    // Points are matched by container PKEY, not by their place in the list, so
                    // this works in any order.
                    if (spItem.SPointItem.Container.Pkey == unit.Unit.Pkey)
                    {
                        spItem.Visible = expanded;
                    }
                }
            }
        }

        #region Per Unit Actions

        /// <summary>
        /// Returns list of SPoints of a given unit.
        /// </summary>
        /// <param name="listItems">All items list.</param>
        /// <param name="unit">Unit item to return its s-points.</param>
        /// <returns>List of unit's s-points pkeys.</returns>
        public static List<long> GetUnitSPoints(List<UnitsListItemBase> listItems, UnitsListItemUnit unit)
        {
            // An empty list, never null, comes back for null arguments.
            List<long> sPointPKeys = new List<long>();
            if (listItems == null || unit == null)
            {
                return sPointPKeys;
            }
            // Process all items
            foreach (UnitsListItemBase item in listItems)
            {
                if (item is UnitsListItemSPoint)
                {
                    UnitsListItemSPoint spItem = item as UnitsListItemSPoint;
                    if (spItem.SPointItem.Container.Pkey == unit.Unit.Pkey)
                    {
                        sPointPKeys.Add(spItem.SPointItem.SPDetails.SPointPkey);
                    }
                }
            }
            return sPointPKeys;
        }

        #endregion
    }
}
