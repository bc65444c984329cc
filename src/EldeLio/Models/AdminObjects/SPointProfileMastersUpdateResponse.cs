
/*
 * Returns the update result with an SPointProfileMasters row.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileMastersUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public SPointProfileMasters SPointProfileMaster { get; set; }
    }
}
