/*
 * Returns SPointImage objects; the constructor creates an empty list, so SPointImages is not null
 * unless reassigned.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImagesReadResponse
    {
        public List<SPointImage> SPointImages { get; set; }

        public SPointImagesReadResponse()
        {
            this.SPointImages = new List<SPointImage>();
        }
    }
}
