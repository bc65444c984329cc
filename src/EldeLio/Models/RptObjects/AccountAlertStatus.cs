/*
 * Holds one account container's alert flag and when it was last set; a new instance starts at
 * container zero with no alerts and DateTime.MinValue as its update time.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class AccountAlertStatus
    {
        public enum EAccountAlertStatus
        {
            NoAlerts,
            AlertsExist
        }

        public long ContainerPKey { get; set; }
        public EAccountAlertStatus AlertStatus { get; set; }
        public DateTime LastUpdate { get; set; }

        public AccountAlertStatus ()
        {
            ContainerPKey = 0;
            AlertStatus = EAccountAlertStatus.NoAlerts;
            LastUpdate = DateTime.MinValue;
        }
    }
}
