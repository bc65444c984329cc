
/*
 * Identifies a control list entry to delete by PKey, organization and Token.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListDeleteRequest
    {
        public string Token { get; set; }
        public int PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
    }
}
