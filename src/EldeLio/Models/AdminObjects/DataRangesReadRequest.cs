/*
 * Reads the data ranges of an org master in the given language.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    /******************** MasterCustomizationsItems ******************/
    public class DataRangesReadRequest
    {
        public Int64 AdminOrgMasterPkey { get; set; }
        public ELanguage LanguageID { get; set; }
    }
}
