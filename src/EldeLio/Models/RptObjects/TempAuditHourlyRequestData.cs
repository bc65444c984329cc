/*
 * Requests an hourly audit for unit and SPoint key pairs from ReqDateHour0UTC, with a forward look
 * limit given in minutes. UnitPkeyAndSPointPkey is the pair type.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class TempAuditHourlyRequestData
    {
        #region properties
        public List<UnitPkeyAndSPointPkey> ListUpkeySpkey { get; set; }

        public DateTime ReqDateHour0UTC { get; set; }

        public int MaxLookForwardMins { get; set; } 
        #endregion
    }

    public class UnitPkeyAndSPointPkey
    {
        public long unitPkey { get; set; }
        public long spPkey { get; set; }
    }

}
