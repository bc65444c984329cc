/*
 * Returns a list of cities; the constructor creates the list empty, so it starts non-null.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class CitiesReadResponseData
    {
        public CitiesReadResponseData()
        {
            this.Cities = new List<City>();
        }

        public List<City> Cities { get; set; }
    }
}
