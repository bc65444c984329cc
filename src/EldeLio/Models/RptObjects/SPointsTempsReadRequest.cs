/*
 * Requests the temperature records of the listed SPoints under one account container between two
 * timestamps.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SPointsTempsReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public List<long> Spids { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
    }
}
