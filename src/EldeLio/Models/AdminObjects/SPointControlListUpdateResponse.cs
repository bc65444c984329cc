
/*
 * Returns the update result and the count in SensorRowsAffected.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListUpdateResponse
    {
        public int SensorRowsAffected { get; set; }

        public UpdateObjectResult Result { get; set; }
    }
}
