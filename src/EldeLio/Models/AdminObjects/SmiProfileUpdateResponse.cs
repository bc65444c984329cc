/*
 * Pairs the outcome of a profile update with the SmiProfile it concerns.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SmiProfileUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public SmiProfile SmiProfile { get; set; }
    }
}
