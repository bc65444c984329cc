/*
 * Links a trailer to a customer id and an account; a new instance starts with status
 * IntegratedAndEnabled, so any other status must be set explicitly.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.IntObjects
{
    public class IntTrailerCid
    {
        public IntTrailerCid()
        {
            status = EIntegrationStatus.IntegratedAndEnabled;
        }

        public long pkey { get; set; }
        public EIntegrationStatus status { get; set; }
        public string trailerid { get; set; }
        public long trailerpkey { get; set; }
        public string customerid { get; set; }
        public string accountname { get; set; }
        public long accountpkey { get; set; }
    }
}
