/*
 * Extends the temp lock log read request with a nullable organisation key and an account container
 * key.
 */
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class TempLocksLogGridItemReadRequest : TempLocksLogReadRequest
    {
        public int? AdminOrgMasterPKey { get; set; }
        public long AccountContainerPKey { get; set; }
    }
}
