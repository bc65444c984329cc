/*
 * A temperature-style record extended with one dish-guard cycle: its id, its time, raw result
 * flags, a pass bit and a peak temperature.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsRecDishguardCycle : StsRecBase
    {
        public StsRecDishguardCycle(string name, uint recId, long address, DateTime? dt, float temp, int reason, byte bat) 
            : base(name, recId, address, dt, temp, reason, bat)
        {
            
        }

        public int CycleID { get; set; }
        /// <summary>
        /// Set by the parser to the shifted reading time minus the cycle's age in minutes.
        /// </summary>
        public DateTime CycleDateTime { get; set; }
        public short CycleResults { get; set; }
        public bool CyclePass { get; set; }
        public float CycleMaxTemperature { get; set; }
    }
}
