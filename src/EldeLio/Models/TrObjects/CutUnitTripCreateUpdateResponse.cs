/*
 * Returns the create/update result of a unit trip cut.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class CutUnitTripCreateUpdateResponse
    {
        public CreateUpdateObjectResult Result { get; set; }
    }
}
