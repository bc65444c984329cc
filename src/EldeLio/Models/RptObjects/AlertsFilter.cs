/*
 * Criteria for selecting alerts: a result cap, creation and clear time bounds, key lists and an
 * account key.
 */
using System;
using System.Collections.Generic;

using EldeLio.AppUtils;


namespace EldeLio.Models.RptObjects
{
    public class AlertsFilter
    {
        public Int32 MaxResults { get; set; }
        public DateTime CreationTimeFrom { get; set; }
        public DateTime CreationTimeTo { get; set; }
        public List<long> PKeys { get; set; }
        public bool OnlyNotCleared { get; set; }
        public long AccountPkey { get; set; }
        public DateTime ClearTimeFrom { get; set; }
        public List<long> SPPKeys { get; set; }

        /// <summary>
        /// Results are capped at 1000, every date starts at DateTime.MinValue, both key lists start
        /// null, and OnlyNotCleared starts true, so an unchanged filter asks for uncleared alerts.
        /// </summary>
        public AlertsFilter()
        {
            MaxResults = 1000;
            PKeys = null;
            CreationTimeFrom = DateTime.MinValue;
            CreationTimeTo = DateTime.MinValue;
            ClearTimeFrom = DateTime.MinValue;
            SPPKeys = null;
            OnlyNotCleared = true; 
            AccountPkey = 0;
        }
    }

}
