using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Like the seven-day request, but the caller sets the number of days; all hour offsets are in
    /// UTC.
    /// </summary>
    public class TempAuditMultiDayRequestData
    {

        public List<long> SPPkeyList { get; set; }

        public DateTime ReqDateTimeUTC { get; set; }

        /// <summary>
        /// A byte, so at most 255 days can be requested.
        /// </summary>
        public byte NumDays { get; set; }

        /// <summary>
        /// UTC AM hour offset: how many hrs since midnight:
        ///  midnight + hrs = am time on day-n
        /// </summary>
        public Double AMHourUTC { get; set; }

        /// <summary>
        /// UTC PM hour offset: how many hrs since midnight
        ///  midnight + hrs = pm time on day-n
        /// </summary>
        public Double PMHourUTC { get; set; }

        /// <summary>
        /// How many hours UTC will the temp look back:
        /// candidate temp must be within +- loohbackhr count of req time
        /// </summary>
        public byte MaxLookBackHrs { get; set; }


    }
}
