/*
 * Two empty classes, GeoPoint and GeoRectangle, declaring no members.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeoPoint
    {
    }

    public class GeoRectangle
    {
    }
}
