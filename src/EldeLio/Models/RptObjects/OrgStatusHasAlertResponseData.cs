/*
 * Accounts returned by an alert-state query for an organisation, with ExceptionMessage carrying
 * any error text.
 */
using System.Collections.Generic;
using EldeLio.Models.RptObjects;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.RptObjects
{
    public class OrgStatusHasAlertResponseData
    {
         public List<AccountStatus> AccountStatusGridItems { get; set; }
         public string ExceptionMessage { get; set; }
    }
}
