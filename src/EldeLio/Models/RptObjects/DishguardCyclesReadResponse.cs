/*
 * Returns the DishguardCycle records for a cycles read.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class DishguardCyclesReadResponse
    {
        public List<DishguardCycle> DishguardCycles { get; set; }
    }
}
