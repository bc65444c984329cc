/*
 * Returns the list of actionable history records for a read request.
 */
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmActionableHistoryResponse
    {
        public List<FsmActionableHistory> Result { get; set; }
    }
}
