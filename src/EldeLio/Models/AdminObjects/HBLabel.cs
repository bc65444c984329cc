/*
 * Request and response shapes for label maintenance: create or update carries one HBLabel, while
 * delete and read are scoped by AdminOrgMasterPKey. The delete response returns an
 * ExceptionMessage alongside its result.
 */
using EldeLio.Utils;
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class LabelCreateUpdateRequest
    {
       public HBLabel Label { get; set; }
    }

    public class LabelCreateUpdateResponse
    {
        public CreateUpdateObjectResult Result { get; set; }
    }

    public class LabelDeleteRequest
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
    }

    public class LabelDeleteResponse
    {
        public DeleteObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }

    public class LabelsReadRequest
    {
        public int AdminOrgMasterPKey { get; set; }
    }

    public class LabelsReadResponse
    {
        public List<HBLabel> Labels { get; set; }
    }
}
