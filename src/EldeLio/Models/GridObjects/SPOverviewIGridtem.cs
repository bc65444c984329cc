/*
 * Serializable overview row for one SPoint: unit and SP IDs, temperature text with its time, two
 * related ID strings, the last upload date, data age text and battery level.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class SPOverviewIGridtem
    {
        public string UnitID { get; set; }

        public string SpID { get; set; }

        public string Temperature { get; set; }

        public DateTime TimeStamp { get; set; }

        public string HoneybeeID { get; set; }

        public DateTime LastUploadDate { get; set; }

        public string DataAge { get; set; }

        public int Battery { get; set; }

        public string WaspID { get; set; }
    }
}
