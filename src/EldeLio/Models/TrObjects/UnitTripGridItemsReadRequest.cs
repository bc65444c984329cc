/*
 * Filters trip grid rows by account, an optional admin container and a window of start dates.
 */
using System; 



namespace EldeLio.Models.TrObjects
{
    public class UnitTripGridItemsReadRequest 
    {

        public UnitTripGridItemsReadRequest()
        {
            // ReturnActiveTrips stays false unless the caller turns it on.
            ReturnActiveTrips = false;
        }

        public long AccountContainerPKey { get; set; }

        public long? AdminContainerPKey { get; set; }

        public DateTime FromStartDate { get; set; }

        public DateTime ToStartDate { get; set; }

        public bool ReturnActiveTrips { get; set; }
    } 
}
