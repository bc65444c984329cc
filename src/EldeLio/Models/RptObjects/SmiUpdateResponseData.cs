/*
 * Returns the outcome of an Smi update along with the Smi itself.
 */
namespace EldeLio.Models.RptObjects
{
    public class SmiUpdateResponseData
    {
        public ESmiUpdateResult Result { get; set; }
        public Smi Smi { get; set; }
        public SmiUpdateResponseData()
        {
        }
    }
}
