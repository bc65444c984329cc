/*
 * Serializable row for a seven-day SPoint audit grid, one row per unit and SPoint, with its
 * profile image and description. Each day from 0 through 6 has an AM and a PM reading, each stored
 * as a decimal, as display text and with a comment. The unit, SP and sort keys are decimals, and
 * ProfSort orders profiles.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class SPAudit7DayGridItem
    {
        public string ProfileImageURL { get; set; }

        public string ProfileDesc { get; set; }

        /// <summary>
        /// UnitID and SP are decimal here, while SPAuditGridItem uses Int32, so values copied
        /// between them need conversion.
        /// </summary>
        public decimal UnitID { get; set; }

        public string UnitDesc { get; set; }

        public decimal SP { get; set; }

        public string SPDesc { get; set; }

        public string UnitSPNum { get; set; }

        public string UnitSPDesc { get; set; }

        /// <summary>
        /// UnitSPSort and ProfSort are sort keys for ordering rows by unit and SPoint, and by
        /// profile.
        /// </summary>
        public decimal UnitSPSort { get; set; }

        public Byte ProfSort { get; set; }

        /// <summary>
        /// The numeric reading, its text form and its comment form one triplet. The suffix 0 to 6
        /// picks the day column, and each day has an AM triplet and a PM triplet.
        /// </summary>
        public decimal AMTemp0 { get; set; }

        public string AMTempString0 { get; set; }

        public string AMComment0 { get; set; }

        public decimal PMTemp0 { get; set; }

        public string PMTempString0 { get; set; }

        public string PMComment0 { get; set; }

        public decimal AMTemp1 { get; set; }

        public string AMTempString1 { get; set; }

        public string AMComment1 { get; set; }

        public decimal PMTemp1 { get; set; }

        public string PMTempString1 { get; set; }

        public string PMComment1 { get; set; }

        public decimal AMTemp2 { get; set; }

        public string AMTempString2 { get; set; }

        public string AMComment2 { get; set; }

        public decimal PMTemp2 { get; set; }

        public string PMTempString2 { get; set; }

        public string PMComment2 { get; set; }

        public decimal AMTemp3 { get; set; }

        public string AMTempString3 { get; set; }

        public string AMComment3 { get; set; }

        public decimal PMTemp3 { get; set; }

        public string PMTempString3 { get; set; }

        public string PMComment3 { get; set; }

        public decimal AMTemp4 { get; set; }

        public string AMTempString4 { get; set; }

        public string AMComment4 { get; set; }

        public decimal PMTemp4 { get; set; }

        public string PMTempString4 { get; set; }

        public string PMComment4 { get; set; }

        public decimal AMTemp5 { get; set; }

        public string AMTempString5 { get; set; }

        public string AMComment5 { get; set; }

        public decimal PMTemp5 { get; set; }

        public string PMTempString5 { get; set; }

        public string PMComment5 { get; set; }

        public decimal AMTemp6 { get; set; }

        public string AMTempString6 { get; set; }

        public string AMComment6 { get; set; }

        public decimal PMTemp6 { get; set; }

        public string PMTempString6 { get; set; }
        
        public string PMComment6 { get; set; }
    }
}
