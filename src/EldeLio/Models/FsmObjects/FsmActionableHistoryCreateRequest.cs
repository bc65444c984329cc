/*
 * Sends a list of actionable history records to create together.
 */
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmActionableHistoryCreateRequest
    {
        public List<FsmActionableHistory> FsmAdminActionableHistorys { get; set; }
    }
}
