/*
 * Returns boundary stays for the grid, with an error message alongside.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class BoundaryStayGridItemsReadResponseData
    {
        public List<BoundaryStay> BoundaryStayGridItems { get; set; }

        public string ErrorMessage { get; set; }
    }
}
