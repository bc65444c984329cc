/*
 * Pairs a sensor id with an occurrence count.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class CoverageRec
    {
        public readonly Int64 SensorId;
        public int Occurences;

        /// <summary>
        /// SensorId is readonly and fixed by a constructor; Occurences stays writable, and this
        /// form starts both at 0.
        /// </summary>
        public CoverageRec()
        {
            SensorId = 0;
            Occurences = 0;
        }

        public CoverageRec(Int64 sensorId, int occurences)
        {
            SensorId = sensorId;
            Occurences = occurences;
        }
    }
}
