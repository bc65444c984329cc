/*
 * Holds a last origin string and a short last offset, both freely settable.
 */
using EldeLio.Models.RptObjects;
using EldeLio.Utils;

namespace EldeLio.Smi
{
    public class SmiSettings
    {
        public string LastOrigin { get; set; }
        public short LastOffset { get; set; }

        public SmiSettings()
        {
        }
    }
}
