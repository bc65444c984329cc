/*
 * Carries the IntTrailerCid to create or update in one request.
 */
namespace EldeLio.Models.IntObjects
{
    public class IntTrailerCidCreateUpdateRequest
    {
        public IntTrailerCid TrailerCid { get; set; }
    }
}
