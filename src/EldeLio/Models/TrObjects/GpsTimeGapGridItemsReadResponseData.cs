/*
 * Returns the time-gap grid rows along with any exception message text.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsTimeGapGridItemsReadResponseData
    {
        public List<GpsTimeGapGridItem> GpsTimeGapGridItems { get; set; }
        public string ExceptionMessage { get; set; }

    }

}
