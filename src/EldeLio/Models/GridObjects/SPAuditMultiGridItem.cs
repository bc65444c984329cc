/*
 * Serializable audit reading shaped like SPAuditGridItem but with decimal numeric fields. Each
 * reading is also tagged with its audit period, audit date and day text, and carries a text form
 * of its temperature.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class SPAuditMultiGridItem
    {
        public decimal UnitID { get; set; }

        public string UnitDesc { get; set; }

        public decimal SP { get; set; }

        public string SPDesc { get; set; }

        public string Profile { get; set; }

        public decimal Temperature { get; set; }

        public DateTime Timestamp { get; set; }

        public string UnitSPNum { get; set; }

        public string UnitSPDesc { get; set; }

        public string Comment { get; set; }

        public decimal UnitSPSort { get; set; }

        public Byte ProfSort { get; set; }

        public string AuditPeriod { get; set; }

        public DateTime AuditDate { get; set; }

        public string AuditDayString { get; set; }

        public string TemperatureString { get; set; }
    }
}
