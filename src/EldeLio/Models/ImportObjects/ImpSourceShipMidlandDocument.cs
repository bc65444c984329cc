/*
 * Wraps imported TrObjects.SourceShipMidland records with a success string and an error list;
 * ErrorResponses starts empty and ImportGridItems stays null until a caller assigns it.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.InterfaceObjects;
using System.Collections.Generic;

namespace EldeLio.Models.ImportObjects
{
    public class ImpSourceShipMidlandDocument : IIexDocument
    {
        public ImpSourceShipMidlandDocument()
        {
            ErrorResponses = new List<ErrorResponse>();
        }

        public List<TrObjects.SourceShipMidland> ImportGridItems { get; set; }

        public string Success { get; set; }

        public List<ErrorResponse> ErrorResponses { get; set; }
    }
}
