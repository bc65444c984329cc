using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Request for the seven-day AM and PM audit. The hour offsets are in UTC, so a local 08:00 at
    /// UTC+2 is sent as 6.
    /// </summary>
    public class TempAudit7DayRequestData
    {
        #region Properties
        /// <summary>
        /// Points whose readings are to be audited.
        /// </summary>
        public List<long> SPPkeyList { get; set; }

        public DateTime ReqDateTimeUTC { get; set; }
        /// <summary>
        /// UTC AM hour offset: how many hrs since midnight:
        /// midnight + hrs = am time on day-n
        /// </summary>
        public Double AMHourUTC { get; set; }

        /// <summary>
        /// UTC PM hour offset: how many hrs since midnight
        /// midnight + hrs = pm time on day-n
        /// </summary>
        public Double PMHourUTC { get; set; }

        /// <summary>
        /// How many hours UTC will the temp look back:
        /// candidate temp must be within +- loohbackhr count of req time
        /// </summary>
        public byte MaxLookBackHrs { get; set; }
        #endregion

        
    }
}
