/*
 * Request type with no members, so it carries no parameters.
 */
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.RptObjects
{
    public class ProcStatusesReadRequest
    {
    }
}
