/*
 * Returns a list of SupportNoteByContainer entries and an exception message, and the list is null
 * until it is assigned.
 */
using EldeLio.Models.GridObjects;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SupportNotesByContainersReadResponse
    {
        public List<SupportNoteByContainer> SupportNotesByContainers { get; set; }

        public string ExceptionMessage { get; set; }

        public SupportNotesByContainersReadResponse()
        {

        }

    }
}
