/*
 * Returns the list of actionable items read for an organisation.
 */
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionablesReadResponse
    {
        public List<FsmAdminActionable> FsmAdminActionables { get; set; }
    }
}
