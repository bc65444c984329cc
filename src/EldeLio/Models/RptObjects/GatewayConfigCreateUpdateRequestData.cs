/*
 * Request to create or update one gateway configuration.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GatewayConfigCreateUpdateRequestData
    {
        public GatewayConfigCreateUpdateRequestData()
        {
            // NewConfig starts as a GatewayConfig filled by SetDefaults, and UpdateOnly starts
            // false.
            NewConfig = new GatewayConfig();
            UpdateOnly = false;
        }
        public Boolean UpdateOnly { get; set; }
        public GatewayConfig NewConfig {get; set;}
        public DateTime CreationDate { get; set; }
        public Byte Source { get; set; }
        public Int64? UserPKey { get; set; }
    }
}
