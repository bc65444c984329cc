/*
 * Requests an audit of the listed SPoints around ReqDate, bounded by MaxHours.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class TempAuditBySPointRequestData
    {
        #region properties
        public List<long> SPPkeyList { get; set; }

        public DateTime ReqDate { get; set; }

        public int MaxHours { get; set; }
        #endregion

    }
}
