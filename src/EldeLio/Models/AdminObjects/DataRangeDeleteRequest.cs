/*
 * Identifies one data range to delete by token, org master key and pkey.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class DataRangeDeleteRequest
    {
        public string Token { get; set; }
        public Int64 AdminOrgMasterPkey { get; set; }
        public Int32 PKey { get; set; }
    }
}
