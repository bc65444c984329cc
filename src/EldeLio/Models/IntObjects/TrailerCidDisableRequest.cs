/*
 * Names the trailer key and customer id whose link is to be disabled.
 */
namespace EldeLio.Models.IntObjects
{
    public class TrailerCidDisableRequest
    {
        public long trailerpkey { get; set; }
        public string customerid { get; set; }
    }
}
