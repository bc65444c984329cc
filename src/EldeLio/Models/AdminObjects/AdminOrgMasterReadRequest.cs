/*
 * Reads org masters, with a nullable pkey that can be left unset.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminOrgMasterReadRequest
    {
        public int? AdminOrgMasterPkey { get; set; }
    }
}
