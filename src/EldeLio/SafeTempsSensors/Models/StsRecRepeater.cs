/*
 * Repeater status record: whether the repeater is paired, the hex id it is paired to, the minutes
 * since it was last seen, and a signed magnet reading.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsRecRepeater : StsRecBase
    {
        public StsRecRepeater(string name, uint recId, long address, DateTime? dt, float temp, int reason, byte bat) 
            : base(name, recId, address, dt, temp, reason, bat)
        {
        }
       
        public bool IsPaired { get; set; }

        public string PairedTo { get; set; }
 
        public int LastSeenMinutesAgo { get; set; }
       
        public short Magnet { get; set; }
    }
}
