/*
 * Returns the rows of the consecutive GPS record grid.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsStallGridItemsReadResponseData
    {
        public List<GpsStallGridItem> GpsStallGridItems { get; set; }
    }
}
