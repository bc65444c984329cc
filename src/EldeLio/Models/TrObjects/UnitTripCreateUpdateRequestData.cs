/*
 * Carries the single UnitTrip to be created or updated.
 */
namespace EldeLio.Models.TrObjects
{
    public class UnitTripCreateUpdateRequestData
    {
        public UnitTrip UnitTrip { get; set; }
    }
}
