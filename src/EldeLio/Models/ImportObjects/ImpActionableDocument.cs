/*
 * Wraps a list of actionable import rows with a success string and errors; ErrorResponses starts
 * empty, while ImportGridItems stays null until set.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.InterfaceObjects;
using System.Collections.Generic;

namespace EldeLio.Models.ImportObjects
{
    public class ImpActionableDocument : IIexDocument
    {
        public ImpActionableDocument()
        {
            ErrorResponses = new List<ErrorResponse>();
        }

        public List<ImpActionableGridItem> ImportGridItems { get; set; }

        public string Success { get; set; }

        public List<ErrorResponse> ErrorResponses { get; set; }
    }
}
