/*
 * One configuration entry by Key, with a nullable org master key and both a numeric and a text
 * value.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AdminConfiguration
    {
        public int? AdminOrgMasterPKey { get; set; }
        public string Key { get; set; }
        public Double NumValue { get; set; }          // allow.decimals for more range of possibilitites
        public string TextValue { get; set; }
    }
}
