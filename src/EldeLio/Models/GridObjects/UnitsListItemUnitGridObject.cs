/*
 * One unit row in a units list, like the SPoint row but with two description lines and a profile
 * image URL in place of the SPoint key. State uses SPointState.ETempState, and Temperature and
 * DataAge are display strings.
 */
using System;

using EldeLio.Utils;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class UnitsListItemUnitGridObject
    {
        public DateTime LastTempDate { get; set; }
        public string DataAge { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Location { get; set; }
        public SPointState.ETempState SpState { get; set; }
        public long SpProfilePKey { get; set; }
        public string Temperature { get; set; }
        public bool IsDefrost { get; set; }
        public long ContainerPkey { get; set; }
        public string SpProfileImageURL { get; set; }
        public string StateImageURL { get; set; }
    }
}
