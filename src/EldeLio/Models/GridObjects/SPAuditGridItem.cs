/*
 * Serializable row for one SPoint audit reading: unit and SP numbers with descriptions, profile,
 * temperature, time, comment, combined unit-SP text, and sort keys.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class SPAuditGridItem
    {
        /// <summary>
        /// Int32 here, unlike the decimal fields of SPAuditMultiGridItem and SPAudit7DayGridItem.
        /// </summary>
        public Int32 UnitID { get; set; }

        public string UnitDesc { get; set; }

        public Int32 SP { get; set; }

        public string SPDesc { get; set; }

        public string Profile { get; set; }

        public decimal Temperature { get; set; }

        public DateTime Timestamp { get; set; }

        public string UnitSPNum { get; set; }

        public string UnitSPDesc { get; set; }

        public string Comment { get; set; }

        public Int32 UnitSPSort { get; set; }

        public Byte ProfSort { get; set; }
    }
}
