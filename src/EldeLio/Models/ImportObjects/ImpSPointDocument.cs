/*
 * Wraps sensor point import rows, typed as GridObjects.SPointImportDataGridItem, with a success
 * string and an error list; the constructor creates only the error list.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.InterfaceObjects;
using System.Collections.Generic;

namespace EldeLio.Models.ImportObjects
{
    public class ImpSPointDocument : IIexDocument
    {
        public ImpSPointDocument()
        {
            ErrorResponses = new List<ErrorResponse>();
        }

        public List<GridObjects.SPointImportDataGridItem> ImportGridItems { get; set; }

        public string Success { get; set; }

        public List<ErrorResponse> ErrorResponses { get; set; }
    }
}
