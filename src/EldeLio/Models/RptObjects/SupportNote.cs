/*
 * A support note attached to an object identified by ObjectPKey and ObjectType. It records a note
 * type, a status, a time, an optional device ID, a support ID and a free-text comment.
 */
using EldeLio.Models.AdminObjects;
using System;

namespace EldeLio.Models.RptObjects
{
    public class SupportNote
    {
        public SupportNote()
        {
        }

        public long PKey { get; set; }

        public ESupportNoteType NoteType { get; set; }

        public long ObjectPKey { get; set; }

        public ESupportObjectType ObjectType { get; set; }

        public DateTime Timestamp { get; set; }

        public long? ObjectDeviceID { get; set; }

        public ESupportStatusType SupportStatusType { get; set; }

        public string SupportID { get; set; }

        public string Comment { get; set; }
    }
}
