/*
 * Selects one upload record to read by its long key.
 */
namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadReadRequest
    {
        public long PKey { get; set; }
    }
}
