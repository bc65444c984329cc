/*
 * Returns one support note together with a field for an exception message.
 */
namespace EldeLio.Models.RptObjects
{
    public class SupportNoteReadResponse
    {
        public SupportNote SupportNote { get; set; }

        public string ExceptionMessage { get; set; }

        public SupportNoteReadResponse()
        {

        }

    }
}
