/*
 * Returns the list of corrective action categories read for an organisation.
 */
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryReadResponse
    {
        public List<FsmAdminCorrectiveActionCategory> FsmAdminCorrectiveActionCategories { get; set; }
    }
}
