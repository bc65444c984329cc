/*
 * Wraps the SPointProfileMasters row sent for update.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileMastersUpdateRequest
    {
        public SPointProfileMasters SPointProfileMaster { get; set; }
    }
}
