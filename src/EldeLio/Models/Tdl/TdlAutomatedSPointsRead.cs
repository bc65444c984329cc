/*
 * Two empty request and response classes, declaring no members at all.
 */
namespace EldeLio.Models.AdminObjects
{
    public class TdlAutomatedSPointsReadRequest
    {
    }

    public class TdlAutomatedSPointsReadResponse
    {
    }
}
