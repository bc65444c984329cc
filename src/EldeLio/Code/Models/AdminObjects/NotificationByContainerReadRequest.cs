/*
 * Request body holding an AdminContainersPkey and a CheckParents boolean flag.
 */
namespace EldeLio.Code.Models.AdminObjects
{
  public class NotificationByContainerReadRequest
  {
    public long AdminContainersPkey { get; set; }
    public bool CheckParents { get; set; }
  }
}
