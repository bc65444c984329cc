/*
 * Start and end key bounds for a source-data request; both start at zero.
 */
namespace EldeLio.Models
{
  public class SourceDataByPkeyRangeRequestData
  {
    public long StartPkey { get; set; }
    public long EndPkey { get; set; }

    public SourceDataByPkeyRangeRequestData()
    {
      StartPkey = 0;
      EndPkey = 0;
    }
  }
}
