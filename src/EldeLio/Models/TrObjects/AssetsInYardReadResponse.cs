/*
 * Holds yard asset display rows plus a message; Results starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class AssetsInYardReadResponse
    {
        public AssetsInYardReadResponse()
        {
            this.Results = new List<ListDisplayItem>();
        }

        public string ResponseMessage { get; set; }
        public List<ListDisplayItem> Results { get; set; }
    }
}
