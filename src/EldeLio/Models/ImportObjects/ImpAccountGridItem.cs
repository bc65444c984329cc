/*
 * Describes one account row of an import grid, adding its columns to the members inherited from
 * ImportGridItem. Every column is a string, including ones that look numeric, boolean or
 * enumerated such as TimeZone, DefaultUnits, HACCP or AccountStatus. Each cell is therefore held
 * as raw text, and nothing in this class parses or validates it. An empty or null cell reaches
 * whatever reads the row unchanged. ImpAccountDocument gathers a list of these rows as its
 * ImportGridItems.
 */
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.ImportObjects
{
    public class ImpAccountGridItem : ImportGridItem
    {
        public string AccountSetupType { get; set; }
        public string ParentTreeOrg { get; set; }
        public string MasterOrg { get; set; }
        public string CompanyName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string StateProvince { get; set; }
        public string ZipPostal { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string DefaultUnits { get; set; }
        public string DefaultLanguage { get; set; }
        public string TimeZone { get; set; }
        public string EnforceSPointControlList { get; set; }
        public string Standard { get; set; }
        public string Tasks { get; set; }
        public string Maps { get; set; }
        public string HACCP { get; set; }
        public string Transport { get; set; }
        public string MasterShipments { get; set; }
        public string ObmeTroTAPP { get; set; }
        public string Dishguard { get; set; }
        public string TransportIntegration { get; set; }
        public string EnhancedAlerts { get; set; }
        public string SMSAlerts { get; set; }
        public string CallAlerts { get; set; }
        public string AccountSpecialty { get; set; }
        public string AccountVertical { get; set; }
        public string CustomLink { get; set; }
        public string AccountStatus { get; set; }
        public string AccessStatus { get; set; }
        public string AccountNotes { get; set; }
        public string TaskStartOfDay { get; set; }
        public string WeekStartDay { get; set; }
        /// <summary>
        /// ExtInfo is a plain string column that ImpActionableGridItem also declares.
        /// </summary>
        public string ExtInfo { get; set; }
    }
}
