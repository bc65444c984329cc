/*
 * Holds one control list entry for an organization, read back with its description text plus the
 * description and image link of its linked data range.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlList
    {
        public int PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public string CustomLinkID { get; set; }
        public string DescriptionID { get; set; }
        public long DescriptionTextLinkID { get; set; }
        public string DescriptionText { get; set; }
        public int AdminDataRangePKey { get; set; }
        public bool Enabled { get; set; }
        public string DataRangeDescriptionText { get; set; }
        public short DataRangeImageLink { get; set; }
    }
}
