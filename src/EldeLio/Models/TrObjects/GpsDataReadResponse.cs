/*
 * Returns the GPS samples a read produced.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GpsDataReadResponse
    {
        public List<GpsData> GpsDatas { get; set; }
    }
}
