/*
 * An enum of three feedback kinds, Err, Inf and Dbg, numbered 0 to 2.
 */
namespace EldeLio.Events
{
    public enum FeedbackEventType
    {
        Err,
        Inf,
        Dbg
    }
}
