/*
 * Returns unit stop grid rows together with an error message string.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsUnitStopGridItemsReadResponseData
    {
        public List<UnitStopGridItem> UnitStopGridItems { get; set; }

        public string ErrorMessage { get; set; }
    }
}
