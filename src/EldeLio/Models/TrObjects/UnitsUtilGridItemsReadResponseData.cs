/*
 * Returns utilization rows with an error message; neither property has a default value.
 */
using System.Collections.Generic;



namespace EldeLio.Models.TrObjects
{
    public class UnitsUtilGridItemsReadResponseData
    {
        public List<UnitsUtilGridItem> UnitsUtilGridItems { get; set; }


        public string ErrorMessage { get; set; }
    }
}
