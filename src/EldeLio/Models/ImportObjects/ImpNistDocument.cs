/*
 * Carries imported NIST data as a list of NISTCertificate objects rather than ImpNistGridItem
 * rows, with a success string; the constructor creates only ErrorResponses.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.InterfaceObjects;
using EldeLio.Models.RptObjects;
using System.Collections.Generic;

namespace EldeLio.Models.ImportObjects
{
    public class ImpNistDocument : IIexDocument
    {
        public ImpNistDocument()
        {
            ErrorResponses = new List<ErrorResponse>();
        }

        public List<NISTCertificate> ImportGridItems { get; set; }

        public string Success { get; set; }

        public List<ErrorResponse> ErrorResponses { get; set; }
    }
}
