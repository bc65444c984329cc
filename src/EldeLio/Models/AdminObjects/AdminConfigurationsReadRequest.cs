/*
 * Read request whose org master key is nullable, unlike the keyed request.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminConfigurationsReadRequest
    {
        public int? AdminOrgMasterPKey { get; set; }
    }
}
