/*
 * Asks for an account's canned notes by type; the constructor sets ReturnAllTypes to false.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class CannedNotesReadRequest
    {
        public CannedNotesReadRequest()
        {
            ReturnAllTypes = false;
        }
        public Int64 AccountPkey { get; set; }
        public CannedNote.ENoteType NoteType { get; set; }
        public Boolean ReturnAllTypes { get; set; }
    }
}
