/*
 * Describes one exported account row as plain strings, one property per column, built on
 * ImportGridItem so that export rows share the import grid's base shape. No property is typed,
 * validated or defaulted here. Values such as country, units, time zone, status and the feature
 * switches are kept exactly as text. Any conversion to or from typed values is left to the code
 * that fills or reads the row.
 */
using System;
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.ExportObjects
{
    public class ExpAccountGridItem : ImportGridItem
    {
        /// <summary>
        /// Every column is a string, including the ones that look numeric or on/off. An unset
        /// column is null, not empty.
        /// </summary>
        public String AccountSetupType { get; set; }
        public String ParentTreeOrg { get; set; }
        public String MasterOrg { get; set; }
        public String CompanyName { get; set; }
        public String Address1 { get; set; }
        public String Address2 { get; set; }
        public String City { get; set; }
        public String Country { get; set; }
        public String StateProvince { get; set; }
        public String ZipPostal { get; set; }
        public String Telephone { get; set; }
        public String Email { get; set; }
        public String DefaultUnits { get; set; }
        public String DefaultLanguage { get; set; }
        public String TimeZone { get; set; }
        /// <summary>
        /// The feature columns from EnforceSPointControlList through CallAlerts are strings as
        /// well. Their encoding is whatever the row producer writes; nothing here checks it.
        /// </summary>
        public String EnforceSPointControlList { get; set; }
        public String Standard { get; set; }
        public String Tasks { get; set; }
        public String Maps { get; set; }
        public String HACCP { get; set; }
        public String Transport { get; set; }
        public String MasterShipments { get; set; }
        public String ObmeTroTAPP { get; set; }
        public String Dishguard { get; set; }
        public String TransportIntegration { get; set; }
        public String EnhancedAlerts { get; set; }
        public String SMSAlerts { get; set; }
        public String CallAlerts { get; set; }
        public String AccountSpecialty { get; set; }
        public String AccountVertical { get; set; }
        public String CustomLink { get; set; }
        public String AccountStatus { get; set; }
        public String AccessStatus { get; set; }
        public String AccountNotes { get; set; }
        public String TaskStartOfDay { get; set; }
        public String WeekStartDay { get; set; }
        public String ExtInfo { get; set; }

    }

}
