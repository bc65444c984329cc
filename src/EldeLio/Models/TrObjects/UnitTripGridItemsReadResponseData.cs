/*
 * Returns the list of trip grid rows together with an error message string.
 */
using System.Collections.Generic;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class UnitTripGridItemsReadResponseData 
    {

        public List<UnitTripGridItem> UnitTripGridItems { get; set; }

        public string ErrorMessage { get; set; }
    }
}
