/*
 * Returns the graph image as raw bytes; ImageBytes is null until set.
 */
namespace EldeLio.Models.RptObjects
{
    public class TempGraphResponseData
    {
        public byte[] ImageBytes;

        public TempGraphResponseData()
        {
        }
    }
}
