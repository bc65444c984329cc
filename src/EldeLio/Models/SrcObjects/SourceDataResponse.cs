using System.Collections.Generic;

namespace EldeLio.Models.SrcObjects
{
    /// <summary>
    /// SourceData service response
    /// </summary>
    public class SourceDataResponse
    {
        /// <summary>
        /// Source data details
        /// </summary>
        public List<SourceDataDetails> Data { get; set; }
        
        public SourceDataResponse() 
        {
            // Always an empty list rather than null, so callers can iterate it without a null
            // check.
            Data = new List<SourceDataDetails>();
        }
    }
}
