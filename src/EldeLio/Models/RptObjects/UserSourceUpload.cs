/*
 * Records one uploaded file: its type, uploader, file name, and counts of records, errors and
 * duplicates. AdminOrgMasterPKey and UserPKey are nullable, unlike the integer counts, which
 * default to zero.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class UserSourceUpload
    {
        public long PKey { get; set; }

        public EUserSourceUploadType UploadType { get; set; }

        public int? AdminOrgMasterPKey { get; set; }

        public long? UserPKey { get; set; }

        public string UserIPAddress { get; set; }

        public string FileName { get; set; }

        public int RecordCount { get; set; }

        public int ErrorCount { get; set; }

        public int DupCount { get; set; }

        public string ExceptionMessage { get; set; }

        public DateTime CreateTimestamp { get; set; }
    }
}
