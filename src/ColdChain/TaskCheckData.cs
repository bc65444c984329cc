/*
 * Holds a task's check items grouped into units, one unit per trimmed, case-insensitive name. It
 * answers count and completion questions over them. Add creates units on demand in first-seen
 * order, and SortUnits can later reorder them by description id.
 */
using EldeLio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColdChain
{
    // Check results of a task, grouped by scanned unit
    public class TaskCheckData
    {
        public List<TaskCheckUnit> Units { get; private set; }

        public TaskCheckData()
        {
            Units = new List<TaskCheckUnit>();
        }

        // Add an item to the unit with the given name; the unit is created when not found
        public void Add(string unitName, string unitDescriptionId, TaskCheckItemBase item)
        {
            // A null name becomes empty and whitespace is trimmed, so " Freezer " and "freezer"
            // land in the same unit. The unit keeps the trimmed name and the description id from
            // its first item; later description ids for that unit are ignored.
            unitName = (unitName ?? "").Trim();
            var unit = Units.Find(u => u.UnitName.Equals(unitName, StringComparison.OrdinalIgnoreCase));
            if (unit == null)
            {
                unit = new TaskCheckUnit { UnitName = unitName, UnitDescriptionId = unitDescriptionId };
                Units.Add(unit);
            }

            unit.Items.Add(item);
        }

        public int GetItemsCount()
        {
            if (Units == null)
                return 0;

            int count = 0;
            foreach (var unit in Units)
                count += unit.Items.Count;

            return count;
        }

        public bool AreAllUnitsSent()
        {
            // An empty list counts as all sent. AreAllItemsChecked likewise returns true when
            // there are no units or items.
            if (Units == null)
                return true;

            foreach (var unit in Units)
            {
                if (!unit.IsSent)
                    return false;
            }

            return true;
        }

        public bool AreAllItemsChecked()
        {
            foreach (var unit in Units)
            {
                foreach (var item in unit.Items)
                {
                    if (!item.IsCheckDone)
                        return false;
                }
            }

            return true;
        }

        // Sort units by their description id
        public void SortUnits()
        {
            try
            {
                if (Units != null)
                    Units = Units.OrderBy(u => u.UnitDescriptionId, new SemiNumericComparer()).ToList();
            }
            catch (Exception)
            {
            }
        }
    }
}
