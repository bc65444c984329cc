/*
 * Requests sensor point images by pairs of image key and version, matching SPointImage's int Pkey
 * and short Version; the constructor starts an empty list.
 */
using EldeLio.Utils;
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImagesReadRequest
    {
        public ERequestType RequestType { get; set; }
        public List<KeyValuePair<int, short>> ImagePkeysandVersions { get; set; }
        public long AccPkey { get; set; }

        public SPointImagesReadRequest()
        {
            this.ImagePkeysandVersions = new List<KeyValuePair<int, short>>();
        }
    }
}
