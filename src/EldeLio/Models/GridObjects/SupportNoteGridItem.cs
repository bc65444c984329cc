/*
 * Extends SupportNote with display text for its support status and timestamp.
 */
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.GridObjects
{
    public class SupportNoteGridItem : SupportNote
    {
        public string SupportStatusTypeDisplay { get; set; }

        public string TimestampDisplay { get; set; }
    }
}
