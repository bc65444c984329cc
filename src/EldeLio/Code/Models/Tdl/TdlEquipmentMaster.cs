/*
 * Plain data record for one equipment entry: key, Unit, Description, TappID, profile key and
 * description, and a byte TempMeasureMethod.
 */
namespace EldeLio.Code.Models.Tdl
{
  public class TdlEquipmentMaster
  {
    public int PKey { get; set; }
    public string Unit { get; set; }
    public string Description { get; set; }
    public string TappID { get; set; }
    public long ProfilePKey { get; set; }
    public byte TempMeasureMethod { get; set; }
    public string ProfileDescription { get; set; }
  }
}
