/*
 * Returns the update result from creating actionable history records.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmActionableHistoryCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
