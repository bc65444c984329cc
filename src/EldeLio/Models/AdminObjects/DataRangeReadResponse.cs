/*
 * Wraps the single data range returned by a read.
 */
namespace EldeLio.Models.AdminObjects
{
    public class DataRangeReadResponse
    {
        public DataRange DataRange { get; set; }
    }
}
