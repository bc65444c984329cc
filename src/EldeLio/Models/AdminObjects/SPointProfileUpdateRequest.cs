/*
 * Wraps the SPointProfile sent for update.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileUpdateRequest
    {
        public SPointProfile SPointProfile { get; set; }
    }
}
