/*
 * Returns a list of support notes and an exception message, and the list starts null.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SupportNotesReadResponse
    {
        public List<SupportNote> SupportNotes { get; set; }

        public string ExceptionMessage { get; set; }

        public SupportNotesReadResponse()
        {

        }

    }
}
