/*
 * Identifies a support note's object by its key and object type, together with the note type.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SupportNoteObject
    {

        public long ObjectPKey { get; set; }

        public ESupportNoteType NoteType { get; set; }

        public ESupportObjectType ObjectType { get; set; }

        public SupportNoteObject()
        {
        }

    }
}
