/*
 * Names one org master and one configuration key to read.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminConfigurationsKeysReadRequest
    {
        public int AdminOrgMasterPKey { get; set; }
        public string Key { get; set; }
    }
}
