/*
 * An empty class: it declares no members and holds no data.
 */
namespace EldeLio.Models.GridObjects
{
    public class ApAlertDurationGridItem
    {
    }
}
