/*
 * Identifies one data range to read and the language for its description.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class DataRangeReadRequest
    {
        public string Token { get; set; }
        public Int64 AdminOrgMasterPkey { get; set; }
        public Int32 PKey { get; set; }
        public ELanguage LanguageID { get; set; }    
    }
}
