/*
 * Nullable fields describing one gateway: its DeviceID, Gp key, Gp container key, description,
 * description ID and active status.
 */
namespace EldeLio.Models
{
  public class GatewaySelectResponseData
  {
    public long? DeviceID { get; set; }
    public long? GpPkey { get; set; }
    public long? GpContainerPkey { get; set; }
    public string GpDescription { get; set; }
    public string GpDescriptionID { get; set; }
    public bool? GpIsActiveStatus { get; set; }

    /// <summary>
    /// Sets each field to null, the same as its default, so any property absent from the JSON stays
    /// null.
    /// </summary>
    public GatewaySelectResponseData()
    {
      DeviceID = null;
      GpPkey = null;
      GpContainerPkey = null;
      GpDescription = null;
      GpDescriptionID = null;
      GpIsActiveStatus = null;
    }
  }
}
