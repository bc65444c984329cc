/*
 * One grid row of support status for a unit and an SPoint, identified by description IDs and
 * descriptions. LastTimestamp and SupportStatusType hold raw values, while LastTimestampDisplay
 * and SupportStatusTypeDisplay carry their formatted text for the grid.
 */
using System;

using EldeLio.Utils;
using EldeLio;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.TrObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Fsm;

namespace EldeLio.Models.GridObjects
{
    public class SupportNoteByContainer
    {
        public string Account { get; set; }
        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }
        public string SPointDescriptionID { get; set; }
        public string SPointDescription { get; set; }

        public DateTime LastTimestamp { get; set; }
        public string SupportStatus { get; set; }
        public ESupportStatusType SupportStatusType { get; set; }
        public string SupportID { get; set; }
        public string Comment { get; set; }

        public string LastTimestampDisplay { get; set; }
        public string SupportStatusTypeDisplay { get; set; }
    }
}
