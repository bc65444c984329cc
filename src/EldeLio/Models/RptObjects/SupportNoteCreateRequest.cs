/*
 * Wraps one support note to create, and the note is null until it is assigned.
 */
namespace EldeLio.Models.RptObjects
{
    public class SupportNoteCreateRequest
    {
        public SupportNote SupportNote { get; set; }

        public SupportNoteCreateRequest()
        {
        }
    }
}
