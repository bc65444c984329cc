/*
 * Request naming a container key and whether upload arrays are returned.
 */
namespace EldeLio.Models
{
  public class TopSourceDataReadRequest
  {
    public long ContainerPKey { get; set; }
    public bool ReturnUploadArray { get; set; }
  }
}
