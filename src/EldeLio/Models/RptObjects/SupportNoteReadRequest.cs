/*
 * Requests one support note by its key.
 */
namespace EldeLio.Models.RptObjects
{
    public class SupportNoteReadRequest
    {
        public long PKey { get; set; }

        public SupportNoteReadRequest()
        {

        }
    }
}
