/*
 * One SPoint row in a units list: last temperature time and data age, state, profile key,
 * temperature text, defrost flag and the image URL for its state. Temperature and DataAge are
 * strings ready for display.
 */
using System;

using EldeLio.Utils;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class UnitsListItemSPointGridObject
    {
        public long SPPkey { get; set; }
        public DateTime LastTempDate { get; set; }
        public string DataAge { get; set; }
        public string Location { get; set; }
        public SPointState.ETempState SpState { get; set; }
        public long SpProfilePKey { get; set; }
        public string Temperature { get; set; }
        public bool IsDefrost { get; set; }
        public string Description { get; set; }
        public long ContainerPkey { get; set; }
        public string StateImageURL { get; set; }
    }
}
