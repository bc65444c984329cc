/*
 * Wraps a single SmiProfile as the payload of an update request.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SmiProfileUpdateRequest
    {
        public SmiProfile SmiProfile { get; set; }
    }
}
