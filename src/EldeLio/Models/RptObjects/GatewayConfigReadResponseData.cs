namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class GatewayConfigReadResponseData
    {
        /// <summary>
        /// Null when no config is returned.
        /// </summary>
        public GatewayConfig GatewayConfig { get; set; }
    }
}
