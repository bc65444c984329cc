/*
 * Result holding a list of AccountStatus grid rows.
 */
using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    public class OrgStatusSPointGridItemsReadResponse
    {
        public List<RptObjects.AccountStatus> AccountStatusGridItems { get; set; }
    }
}
