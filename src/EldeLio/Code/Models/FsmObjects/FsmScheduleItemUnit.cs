/*
 * Plain data class pairing an account container key with two description IDs and an integer
 * MinimumQualityChecks count.
 */
using Newtonsoft.Json;

namespace EldeLio.Code.Models.FsmObjects
{
  public class FsmScheduleItemUnit
  {
    public long AccountContainerPkey { get; set; }

    public string FsmScheduleItemDescriptionID { get; set; }
    public string AdminContainerDescriptionID { get; set; }
    public int MinimumQualityChecks { get; set; }

  }
}
