/*
 * Carries the key of a created support note and a field for an exception message.
 */
namespace EldeLio.Models.RptObjects
{
    public class SupportNoteCreateResponse
    {
        public long CreatedPKey { get; set; }

        public string ExceptionMessage { get; set; }

        public SupportNoteCreateResponse()
        {

        }
    }
}
