/*
 * Links objects to labels by pairing an object key with a label key. Create and update requests
 * carry a whole label list for one object, and reads are keyed by that object.
 */
using EldeLio.Utils;
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class ObjectLabel
    {
        public long ObjectPKey { get; set; }
        public int AdminLabelsPKey { get; set; }
    }

    public class ObjectLabelsCreateUpdateRequest
    {
        public long ObjectPKey { get; set; }
        public List<ObjectLabel> ObjectLabels { get; set; }
    }

    public class ObjectLabelsCreateUpdateResponse
    {
        public CreateUpdateObjectResult CreateUpdateResult { get; set; }
    }

    public class ObjectLabelsReadRequest
    {
        public long ObjectPKey { get; set; }
    }

    public class ObjectLabelsReadResponse
    {
        public List<ObjectLabel> ObjectLabels { get; set; }
    }
}
