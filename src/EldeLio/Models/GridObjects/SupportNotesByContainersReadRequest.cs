/*
 * Asks for support notes by container, passing a list of SupportNoteObject entries.
 */
using System.Collections.Generic;

using EldeLio.Utils;
using EldeLio;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.GridObjects
{
    public class SupportNotesByContainersReadRequest
    {
        public List<SupportNoteObject> SupportNoteObjects { get; set; }
    }
}
