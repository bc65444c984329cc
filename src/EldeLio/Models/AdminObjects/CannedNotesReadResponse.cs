/*
 * Returns canned notes in a list created by the constructor, so the list is empty rather than null
 * unless it is replaced.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class CannedNotesReadResponse
    {
        public List<CannedNote> CannedNotes { get; set; }

        public CannedNotesReadResponse()
        {
            CannedNotes = new List<CannedNote>();   // make sure we don't have nulls
        }
    }
}
