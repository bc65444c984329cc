/*
 * Result of a by-date trip lookup: one UnitTrip plus error text.
 */
namespace EldeLio.Models.TrObjects
{
    public class UnitTripByDateReadResponseData 
    {
        public UnitTrip UnitTrip { get; set; }

        public string ErrorMessage { get; set; }
    }
}
