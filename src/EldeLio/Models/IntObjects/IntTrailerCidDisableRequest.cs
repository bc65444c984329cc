/*
 * Identifies the trailer and customer id link to disable by key.
 */
namespace EldeLio.Models.IntObjects
{
    public class IntTrailerCidDisableRequest
    {
        public long trailerpkey { get; set; }
        public string customerid { get; set; }
    }
}
