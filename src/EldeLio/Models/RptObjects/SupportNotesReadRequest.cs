/*
 * Requests the support notes of one object, given by its key and object type.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SupportNotesReadRequest
    {
        public long ObjectPKey { get; set; }

        public ESupportObjectType ObjectType { get; set; }

        public SupportNotesReadRequest()
        {

        }

    }
}
