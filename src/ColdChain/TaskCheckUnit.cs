using System.Collections.Generic;
using System.Linq;

namespace ColdChain
{
    // Class that holds the check results of one scanned unit. 
    // It consists of items - one item per each possible check type, such as temperature, actionable
    public class TaskCheckUnit
    {
        // Unit name as scanned
        public string UnitName { get; set; }

        // LocationCode as defined in the web for the given unit.
        // Used for sorting units by their description
        public string UnitDescriptionId { get; set; }

        // Items (checks) - one of the types:
        // - TaskCheckItemActionable - YES-NO, Checkbox, Sketch, etc
        // - TaskCheckItemTemperature - a temperature value from a sensor
        public List<TaskCheckItemBase> Items { get; private set; }

        // If set to true the entire unit of data has been sent to the server
        public bool IsSent { get; set; }

        /// <summary>
        /// "???" and an empty description id are the defaults until the caller sets real values.
        /// </summary>
        public TaskCheckUnit()
        {
            UnitName = "???";
            UnitDescriptionId = string.Empty;
            IsSent = false;
            Items = new List<TaskCheckItemBase>();
        }

        public int TotalItems()
        {
            return Items.Count;
        }

        public int TotalCheckedItems()
        {
            return Items.Count(a => a.IsCheckDone);
        }
    }
}
