/*
 * Carries the TrailerCid record to create or update in a request.
 */
namespace EldeLio.Models.IntObjects
{
    public class TrailerCidCreateUpdateRequest
    {
        public TrailerCid TrailerCid { get; set; }
    }
}
