/*
 * Carries an account's display settings back to a caller, with defaults set for the ID, the name
 * and the operating-hours array.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AccountDetailsResponseData
    {
        public AccountDetailsResponseData()
        {
            // Seven slots are allocated, but each element stays null until it is filled, so
            // readers must null-check each entry.
            OpHours = new OperatingHours[7];
            // set default value
            TopContainerID = 0;
            AccountName = "";
        }
        public Int64 TopContainerID { get; set; }
        public string AccountName { get; set; }
        public OperatingHours[] OpHours { get; set; }
        public TimeZoneOffsetResponseData TzOffset { get; set; }
        public bool IsCelsius { get; set; }
        public byte DashboardRefreshMins { get; set; }
        public byte LanguageDefault { get; set; }
        public bool HasUnitContainers { get; set; }
        public byte UnitofMeasureDefault { get; set; }
        public byte AccountSpecialty { get; set; }
    }
}
